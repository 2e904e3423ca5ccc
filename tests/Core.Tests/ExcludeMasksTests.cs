using System.Collections;
using System.IO;
using System.Reflection;
using BelraVex.ObmeRix;
using Xunit;

namespace Core.Tests
{
    /// <summary>The masks of files and folders not to check (ApplicationSettings.FileMasks / PathMasks).</summary>
    public class ExcludeMasksTests
    {
        private static readonly char S = Path.DirectorySeparatorChar;

        private static bool Excluded(string file, Hashtable cache)
        {
            MethodInfo method = typeof(ProcessingEngine).GetMethod("NeedExcludeFileByFileAndDirMasks", BindingFlags.Instance | BindingFlags.NonPublic);
            return (bool)method.Invoke(ProcessingEngine.Instance, new object[] { file, cache });
        }

        [Fact]
        public void FileAndFolderMasksExcludeMatchingFiles()
        {
            var settings = SettingsManager.Instance.Settings;
            string[] fileMasks = settings.FileMasks, pathMasks = settings.PathMasks;
            try
            {
                settings.FileMasks = new[] { "*.tlh", "stdafx" };
                settings.PathMasks = new[] { S + "boost" + S, S + "gen*" + S };
                var cache = new Hashtable();

                Assert.True(Excluded(S + "src" + S + "a.TLH", cache));            // wildcard file mask, any case
                Assert.True(Excluded(S + "src" + S + "stdafx.cpp", cache));       // plain file mask: a prefix of the name
                Assert.True(Excluded(S + "lib" + S + "boost" + S + "x.hpp", cache)); // folder anywhere in the path
                Assert.True(Excluded(S + "out" + S + "generated" + S + "y.cpp", cache));
                Assert.False(Excluded(S + "lib" + S + "boostx" + S + "x.cpp", cache));
                Assert.False(Excluded(S + "src" + S + "main.cpp", cache));
                Assert.False(Excluded(string.Empty, cache));

                // Decisions are kept per file name and not matched again.
                Assert.Equal(true, cache[S + "src" + S + "stdafx.cpp"]);
                settings.FileMasks = new string[0];
                Assert.True(Excluded(S + "src" + S + "stdafx.cpp", cache));
            }
            finally
            {
                settings.FileMasks = fileMasks;
                settings.PathMasks = pathMasks;
            }
        }
    }
}
