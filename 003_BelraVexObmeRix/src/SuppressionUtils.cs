/*
 * Maps a project path to the suppression file beside it, so "C:\p\app.vcxproj" becomes
 * "C:\p\app.suppress". GetSuppressPath memoizes each result in the process-wide SuppressPathCache
 * singleton, so a given path is transformed only once.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;

namespace BelraVex.ObmeRix
{
    public static class SuppressionUtils
    {
        public const string SuppressMessagesExt = "suppress";

        internal static
        string
        TransformToSuppressPath(string projectPath)
        {
            try
            {
                    // A path without a directory part gives just "name.suppress", and an
                    // ArgumentException from invalid path characters gives an empty string.
                    var item = projectPath;
                    var dirName = Path.GetDirectoryName(item);
                    if (string.IsNullOrEmpty(dirName))
                        return string.Format("{0}.{1}", 
                            Path.GetFileNameWithoutExtension(item), SuppressMessagesExt);

                    return string.Format("{0}{1}{2}.{3}", dirName, Path.DirectorySeparatorChar, 
                        Path.GetFileNameWithoutExtension(item), SuppressMessagesExt);
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        public static
        string
        GetSuppressPath(string projectPath)
        {
            string result;
            // The result is stored even when it is empty, so an invalid path is not recomputed.
            // StringDictionary keys ignore case, so paths that differ only in case share one
            // entry.
            if (SuppressPathCache.Instance.Store.ContainsKey(projectPath))
            {
                result = SuppressPathCache.Instance.Store[projectPath];
            }
            else
            {
                result = TransformToSuppressPath(projectPath);
                SuppressPathCache.Instance.Store[projectPath] = result;
            }
            return result;
        }
    }

    public sealed class SuppressPathCache
    {
        private static SuppressPathCache _instance;
        private readonly StringDictionary _store = new StringDictionary();
        private SuppressPathCache()
        {
        }

        public StringDictionary Store
        {
            get { return _store; }
        }

        public static SuppressPathCache Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;
                SuppressPathCache temp = new SuppressPathCache();
                // CompareExchange stores temp only while _instance is still null, so concurrent
                // first callers all return the one published instance and any extra instances are
                // discarded.
                Interlocked.CompareExchange(ref _instance, temp, null);
                return _instance;
            }
        }
    }
        
}
