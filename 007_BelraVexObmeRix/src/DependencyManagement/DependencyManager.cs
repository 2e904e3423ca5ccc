/*
 * Keeps one shared registry of dependency lists and uses it to resolve include names and to search
 * files for C++ symbols. Each list is stored as a set of lowercase paths, made relative through
 * the settings, with backslash separators. Lookups normalize the origin file the same way and use
 * only the stored sets that contain it. Stored paths are converted back to absolute ones with
 * whatever settings are current at lookup time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BelraVex.ObmeRix.Standalone;

using Hashtable = System.Collections.Concurrent.ConcurrentDictionary<long, System.Collections.Generic.HashSet<string>>;

namespace BelraVex.ObmeRix.DependencyManagement
{
    internal sealed class DependencyManager
    {
        private static readonly DependencyManager _instance = new DependencyManager();
        public static DependencyManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Each key is the sum of the hash codes of one list's distinct paths, and its value is
        /// that list's path set.
        /// </summary>
        private Hashtable _dependencyBase = new Hashtable();

        public IEnumerable<KeyValuePair<long, HashSet<string>>> Dependencies
        {
            get 
            {
                // An empty registry returns null rather than an empty sequence. Otherwise the
                // result is a snapshot list, not a live view.
                if (0 < _dependencyBase.Count)
                    return _dependencyBase.ToList();
                else
                    return null;
            }
            set
            {
                _dependencyBase.Clear();
                // Null resets the registry to empty. Otherwise the given pairs are copied into a
                // new dictionary.
                _dependencyBase = value == null ? new Hashtable() : new Hashtable(value);
            }
        }

        private ApplicationSettings _settings = new ApplicationSettings();
        public ApplicationSettings Settings
        {
            set { _settings = value; }
        }

        public void AddDependencyList(IEnumerable<string> dependencies)
        {
            // The key does not depend on path order. For example, the input {a, a, b} gives the
            // set {a, b} and the key hash(a)+hash(b). An identical set, or a colliding sum, makes
            // TryAdd keep the existing entry and silently drop the new one.
            var hash = 0L;
            var depSet = new HashSet<string>();
            foreach (var dependency in dependencies)
            {
                // A path that FileInfo rejects with ArgumentException is skipped and adds nothing
                // to the key.
                try
                {
                    var fileInfo = new FileInfo(dependency);
                    var transformedPath = _settings.TransformPathToRelative(fileInfo.FullName.ToLower()).Replace("/", @"\");

                    var isNew = depSet.Add(transformedPath);
                    if (isNew)
                        hash += transformedPath.GetHashCode();
                }
                catch (ArgumentException) { }
            }
            _dependencyBase.TryAdd(hash, depSet);
        }

        public string RestoreIncludeName(string originFile, string partialIncludeName)
        {
            // Despite its name, this holds the resolved absolute include path. It stays empty when
            // nothing matches.
            var errorMessage = string.Empty;

            // The fragment is lowercased, its dot segments are expanded and its separators become
            // backslashes, so EndsWith can compare it with the stored form.
            partialIncludeName = Common.ExpandDotsInPathFragment(
                partialIncludeName.ToLower().Replace('/', Path.DirectorySeparatorChar)).Replace('/', '\\');

            try
            {
                var origName = _settings.TransformPathToRelative(new FileInfo(originFile).FullName.ToLower()).Replace("/", @"\");
                var includeNamesCols = GetIncludeNames(origName);

                foreach (var incNames in includeNamesCols)
                {
                    //find all include names containing partial name
                    var collection = incNames.Where(incName => incName.EndsWith(partialIncludeName));

                    // Only the first match in each set is taken.
                    foreach (var fileName in collection)
                    {
                        errorMessage = _settings.TransformPathToAbsolute(fileName);
                        break;
                    }

                    // The search stops once a candidate exists on disk. Otherwise the last
                    // candidate found is returned, even if that file does not exist.
                    if (System.IO.File.Exists(errorMessage))
                        break;
                }
            }
            catch (ArgumentException) { }

            return errorMessage;
        }

        public bool FindAllReferences(string originFile, string variableName, 
            SynchronizedBindingList<FindResult> results, CancellationToken cancelNotifier)
        {
            return PerformDependencyBaseSearch(originFile, variableName, results, 
                cancelNotifier, SearchMode.CppSymbol);
        }

        public bool FindDefinitions(string originFile, string variableName,
            SynchronizedBindingList<FindResult> results, CancellationToken cancelNotifier)
        {
            return PerformDependencyBaseSearch(originFile, variableName, results,
                cancelNotifier, SearchMode.CppDefinition);
        }

        /// <summary>
        /// The files from every set that contains the origin are merged and deduplicated. The
        /// method returns false only when there are none. Cancellation returns true and keeps the
        /// results found so far. Files missing on disk are skipped.
        /// </summary>
        private bool PerformDependencyBaseSearch(string originFile, string variableName,
            SynchronizedBindingList<FindResult> results, CancellationToken cancelNotifier,
            SearchMode mode)
        {
            var origName = _settings.TransformPathToRelative(new FileInfo(originFile).FullName.ToLower()).Replace("/", @"\");
            var allFiles = new HashSet<string>();
            var includeNamesCols = GetIncludeNames(origName);

            foreach (var incNames in includeNamesCols)
                allFiles.UnionWith(incNames);

            if (allFiles.Count == 0)
                return false;

            foreach (var file in allFiles)
            {
                if (cancelNotifier.IsCancellationRequested)
                    return true;
                    
                var transformedFile = _settings.TransformPathToAbsolute(file);
                if (System.IO.File.Exists(transformedFile))
                {
                    // The flag is passed by ref but never read afterwards.
                    var search = false;

                    CodeSearchUtils.FindTablessTextInFile(
                        CodeSearchUtils.FoldWhitespacesIntoSpaces(variableName), variableName,
                        transformedFile, results, StringComparison.InvariantCulture, mode, ref search);
                        
                }
            }
            return true;
        }

        public void ResetDependencies()
        {
            _dependencyBase.Clear();
        }

        /// <summary>
        /// Yields each stored set that contains the exact normalized name. It is evaluated lazily
        /// against the live dictionary.
        /// </summary>
        private IEnumerable<ISet<string>> GetIncludeNames(string normalizedOrigName)
        {
            return
                (from incFilesPair in _dependencyBase.Select(incFilesPair => incFilesPair.Value)
                 select new {incNames = incFilesPair, fileNameFound = incFilesPair.Any(fileName => fileName == normalizedOrigName)}
                into a where a.fileNameFound select a.incNames);
        }
    }
}
