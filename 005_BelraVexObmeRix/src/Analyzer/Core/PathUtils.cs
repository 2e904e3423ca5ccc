/*
 * Static path helpers: one cuts a file name at its first dot, and the other expands a path to its
 * absolute form.
 */
using System;
using System.IO;

namespace BelraVex.ObmeRix.Analyzer.Core
{
    internal static class PathUtils
	{
        public static string GetFilenameWithoutAllExtensions(string path)
        {
            var fileName = Path.GetFileName(path);
            // The search stops at the first dot, so "report.tar.gz" gives "report".
            var dotIndex = fileName.IndexOf('.');
            if (dotIndex < 0)
                return fileName;
            return fileName.Substring(0, dotIndex);
        }

        public static string NormalizePath(string originalPath)
        {
            try
            {
                return new FileInfo(originalPath).FullName;
            }
            catch (Exception)
            {
                // Any exception, such as one from an invalid path, becomes a null result, so
                // callers must check for null.
                return null;
            }
        }
	}
}
