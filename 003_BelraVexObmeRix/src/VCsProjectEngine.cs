/*
 * Classifies Visual Studio project items and projects and finds a project's build output path
 * through the DTE automation model. IsCsSourceFile keeps only VSLangProj items with a .cs
 * extension, then checks their build action through IsCompilable. GetOutputPath joins the active
 * configuration's OutputPath with the project's OutputFileName, resolving a relative path against
 * the project file's folder. Both lookups use GetPropertyValue, which tries a hinted index first
 * and then scans the collection by name.
 */
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using System;
using System.IO;

namespace BelraVex.ObmeRix
{
    static class VCsProjectEngine
    {
        public static bool IsCsSourceFile(ProjectItem item)
        {
            // The type test runs before the extension check, and the extension is lowercased so
            // ".CS" also matches.
            if (!(item.Object is VSLangProj.VSProjectItem) || 
                Path.GetExtension(Application.GetSourceFilename(item)).ToLower() != ".cs")
            {
                return false;
            }
            return IsCompilable(item);
        }

        public static bool IsVsLangProjectItem(ProjectItem item)
        {
            return item.Object is VSLangProj.VSProjectItem;
        }

        public static bool IsCsProject(Project project)
        {
            var vsSolution = ObmeRix._IVsSolution;
            // When the solution service is unavailable, every project is reported as not matching.
            if (vsSolution != null)
            {
                Guid projectGuid;
                vsSolution.GetProjectTypeGuid(0, project.FileName, out projectGuid);
                return projectGuid.ToString().ToLower() == 
                    "FAE04EC0-301F-11D3-BF4B-00C04F79EFBC".ToLower();
            }
            
            return false;
        }

        public static string GetOutputPath(Project project)
        {
            var result = default(string);

            Configuration config = null;

            // If reading the active configuration throws an ArgumentException, config stays null
            // and the method returns null instead of throwing.
            try
            {
                config = project.ConfigurationManager.ActiveConfiguration;
            }
            catch (ArgumentException)
            { }

            if (config != null)
            {
                // Getting of a string of output for the given configuration
                var outputFilePath = GetPropertyValue("OutputPath", config.Properties, 14) as string;
                // The output name is in the settings of the project
                var outputFileName = GetPropertyValue("OutputFileName", project.Properties, 34) as string;
                // Both parts must be non-blank, or result stays null.
                if (!(string.IsNullOrWhiteSpace(outputFilePath) || 
                    string.IsNullOrWhiteSpace(outputFileName)))
                {
                    // Example: a relative "bin\Debug" with "App.dll" for a project at
                    // "p\App.csproj" gives "p\bin\Debug\App.dll".
                    result = Path.IsPathRooted(outputFilePath) 
                        ? Path.Combine(outputFilePath, outputFileName) 
                        : Path.Combine(
                            Path.GetDirectoryName(project.FullName), outputFilePath, outputFileName);
                }
            }

            return result;
        }

        static object GetPropertyValue(string propertyName, Properties propertiesCollection, int usualIndex = -1)
        {
            // Usual order of some properties in the list
            if (usualIndex != -1)
            {
                var property = propertiesCollection.Item(usualIndex);
                // The hinted slot is accepted only if its name matches, so a reordered collection
                // still reaches the full scan.
                if (property.Name == propertyName)
                {
                    return property.Value;
                }
            }

            // Indexing begins with 1
            for (var i = 1; i <= propertiesCollection.Count + 1; ++i)
            {
                // Exceptions for single items are swallowed so one unreadable property does not
                // stop the scan.
                try
                {
                    var property = propertiesCollection.Item(i);
                    if (property.Name == propertyName)
                    {
                        return property.Value;
                    }
                }
                catch (Exception)
                { }
            }

            return null;
        }

        static bool IsCompilable(ProjectItem item)
        {
            var properties = item.Properties;
            var propBuildAction = GetPropertyValue("BuildAction", properties, 6);
            // Only a boxed int equal to 1 counts, so any other type or value, including null when
            // the property is not found, gives false.
            if (propBuildAction is int && (int)propBuildAction == 1)
            {
                return true;
            }
            return false;
        }
    }
}
