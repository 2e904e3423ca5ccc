/*
 * Holds the user's analyzer settings as public fields with defaults, in the shape the settings
 * manager serializes to XML. Two helpers convert file paths between absolute form and a form that
 * starts with a marker standing for SourceTreeRoot. A stored relative path therefore resolves
 * against whatever root is current. The constructor sets the thread count. GenerateLicFile writes
 * the user name and serial number to a UTF-16 text file, rewriting it only when they differ from
 * what it already holds.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
    public class ApplicationSettings
    {
        /// <summary>Ключевое слово для обозначения корня папки с исходниками проекта в относительных путях.</summary>
        public const string SourceTreeRootMarker = "|?|";

        /// <summary>Списки пользовательских фильтров</summary>
        public string[] Filters = new string[] { };
        /// <summary>Известные расширения файлов</summary>
        public string[] FileMasks = new string[] { "*.tlh", "*.tli" };
        /// <summary>Default comment of false alarm</summary>
        public string[] FalseAlarmComment = new string[] { string.Empty};
        public bool FalseAlarmsEnabled;

        /// <summary>User defined file filters.</summary>
        public string[] PathMasks = new string[]{
            @"\boost\",
            @"\zlib\",
            @"\png\",
            @"\libpng\",
            @"\pnglib\",
            @"\freetype\",
            @"\ImageMagick\",
            @"\jpeglib\",
            @"\libxml\",
            @"\libxslt\",
            @"\tifflib\",
            @"\wxWidgets\",
            @"\libtiff\",
            @"\mesa\",
            @"\cximage\",
            @"\bzip2-",
            @"\bzip2\",
        };

        /// <summary>
        /// Space-separated toolbar button names; for settings older than 4.60 the upgrade appends
        /// toolStripButton_OP to this string.
        /// </summary>
        public string UncheckedButtons = "toolstrip_L3Warnings toolStripButton_OP toolStripButton_64 toolStripButton_MP toolStripButton_Options toolStripButtonRetired";
        /// <summary>
        /// Space-separated diagnostic codes with a trailing space; the upgrade edits it through
        /// Common.ModifyDetactableErrors, and ResetErrorsToDefaults restores this default from a
        /// fresh instance.
        /// </summary>
        public string DisableDetectableErrors = "V001 V122 V126 V201 V202 V203 V1006 V2001 V2002 V2003 V2004 V2005 V2006 V2007 V2008 V2009 V2010 V2011 V2012 V2013 ";

        /// <summary>
        /// Together with SerialNumber this decides what GenerateLicFile does: if either is empty,
        /// the licence file is deleted; import and both resets carry the two values over from the
        /// previous settings.
        /// </summary>
        public string UserName = string.Empty;
        public string SerialNumber = string.Empty;
        /// <summary>
        /// Must parse as a Version; when it is empty, the upgrade reads it as 0.0 and applies every
        /// step.
        /// </summary>
        public string Version = string.Empty;

        /// <summary>
        /// Gets or sets value of StatisticsFilter
        /// </summary>
        public SerializableDictionary<AnalyzerType, System.Collections.Generic.List<uint>> StatisticsFilter = new SerializableDictionary<AnalyzerType, List<uint>>();

        /// <summary>TRUE if the false alarms are shown in statistics </summary>
        public bool EnableSuppressedMessagesInStatistics;
        public bool EnableMSBuildIntegration = false;

        public bool RemoveIntermediateFiles = true;
        /// <summary>TRUE if needed to recheck the changed files only. </summary>
        public bool IncrementalAnalysis = true;

        /// <summary>Use the solution folder as the default one, otherwise the project folder is used</summary>
        public bool UseSolutionFolderAsInitial = true;

        /// <summary>True if we should not analyze 64-bit code.</summary>
        public bool Disable64BitAnalysis = false;
        public bool DisableGAAnalysis = false;
        public bool DisableOPAnalysis;
        /// <summary>
        /// The 5.28 upgrade clears this flag when Utility.SettingsContainVisibleCSErrors returns
        /// true for the loaded settings.
        /// </summary>
        public bool DisableCSAnalysis = true;

        public bool PerformPreBuildStep;

        /// <summary>number of threads used for analysis</summary>
        public int ThreadCount = Math.Max(1, Environment.ProcessorCount);

        /// <summary>Check for actual versions.</summary>
        public bool CheckForNewVersions = true;

        /// <summary>Choice of preprocessor EVBENOR Studio is using.</summary>
        public PreprocessorOptions Preprocessor = PreprocessorOptions.VisualCPPAfterClang;

        /// <summary>
        /// strings, containing non-large array of class names, that can be annotated with [[large]] attribute
        /// </summary>
        public string TypesForNonLargeArrays = string.Empty;

        /// <summary>This folder is accepted as the solution folder in the analysis before the project opening. </summary>
        public string SourceTreeRoot = string.Empty;

        public SaveModifiedLogStates SaveModifiedLog;
        /// <summary>
        /// A new ColumnStates with its default widths; its public fields are serialized along with
        /// these settings.
        /// </summary>
        public ColumnStates ColumnStates = new ColumnStates();
        public bool ShowEVBENORTrayIcon = true;
        public bool SaveProjectGroupStatistics = true;

        /// <value>trace Anylyzer modes </value>
        public TraceMode TraceModeEVBENOR;

        /// <summary>Incremental Depth Level</summary>
        public IncrementalDepthLevels IncrementalDepthLevel = IncrementalDepthLevels.Show_Level1_and_Level2;

        public IntegratedHelpLanguage HelpLanguage;

        /// <summary>External editor command. Default: Notepad</summary>
        public string ExternalToolCommandLine = @"/c echo %code %message %filename [%line] >> """ + Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "ObmeRixExternaltoolExample.txt\" && notepad \"" +
                                                 Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "ObmeRixExternaltoolExample.txt\"";
        /// <summary>
        /// The default tool is cmd.exe from the system folder; the default command line above runs
        /// through it with /c, appends a line to a text file in the user's documents folder and
        /// opens that file in Notepad.
        /// </summary>
        public string ExternalToolPath = Environment.GetFolderPath(Environment.SpecialFolder.System) + Path.DirectorySeparatorChar + "cmd.exe";

        /// <summary>types (empty row means any type), that can be marked as safely annotated without [[large]]</summary>
        public string SafeTypes = string.Empty;

        /// <summary>Files that has been modified from this moment will be rechecked in incremental mode.</summary>
        public FileModifIntervals ModifInterval;

        //saving settings after each set "false alarm" and "true alarm" marks
        public bool SaveAfterEachMarkAsFalseAlarm = true;

        public AnalysisTimeout AnalysisTimeout = AnalysisTimeout.After_10_minutes;
        public bool DontCloseAfterAnalysis;

        /// <summary>
        /// Replaces a leading SourceTreeRoot with the marker. Example: with root C:\src (a
        /// separator is added to give C:\src\), C:\SRC\a\b.cpp becomes |?|\a\b.cpp. Input that
        /// already starts with the marker, a blank root, or a path outside the root comes back
        /// unchanged. AbsolutePath must not be null.
        /// </summary>
        public String TransformPathToRelative(String AbsolutePath)
        {
            if (AbsolutePath.StartsWith(SourceTreeRootMarker))
            {
                return AbsolutePath;
            }

            if ((SourceTreeRoot == null) || (string.IsNullOrEmpty(SourceTreeRoot.Trim())))
            {
                return AbsolutePath;
            }

            string realSourceTreeRoot = SourceTreeRoot;
            if (!realSourceTreeRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                realSourceTreeRoot = realSourceTreeRoot + System.IO.Path.DirectorySeparatorChar;
            }

            // Only a true prefix of the path is replaced; without this check the regex below could
            // also match the root further inside the path.
            if (!AbsolutePath.StartsWith(realSourceTreeRoot, StringComparison.InvariantCultureIgnoreCase))
            {
                return AbsolutePath;
            }

            // Escaping makes backslashes and dots in the root match literally, IgnoreCase agrees
            // with the prefix test above, and the count of 1 replaces only the leading match.
            Regex regex = new Regex(Regex.Escape(realSourceTreeRoot), RegexOptions.IgnoreCase);
            return regex.Replace(AbsolutePath, SourceTreeRootMarker + System.IO.Path.DirectorySeparatorChar, 1);
        }

        public String TransformPathToAbsolute(String RelativePath)
        {
            // Overload for callers that do not need the success flag.
            bool success;
            return TransformPathToAbsolute(RelativePath, out success);
        }

        /// <summary>
        /// Replaces every marker with SourceTreeRoot minus its trailing separators. Example: with
        /// root C:\src\, |?|\a.cpp becomes C:\src\a.cpp. With an empty root the marker is just
        /// removed, giving \a.cpp and success false. Input without the marker is returned as it is,
        /// with success true.
        /// </summary>
        public String TransformPathToAbsolute(String RelativePath, out bool success)
        {
            success = false;

            try
            {
                if (RelativePath.StartsWith(SourceTreeRootMarker, StringComparison.InvariantCultureIgnoreCase))
                {
                    string realSourceTreeRoot = string.Empty;

                    if (!string.IsNullOrEmpty(SourceTreeRoot))
                    {
                        success = true;
                        realSourceTreeRoot = SourceTreeRoot;
                    }
                    else
                    {
                        success = false;
                    }

                    string absolutePath = RelativePath.Replace(SourceTreeRootMarker, realSourceTreeRoot.TrimEnd(new [] { Path.DirectorySeparatorChar }));
                    // Building a FileInfo checks that the result is a valid path; an
                    // ArgumentException for illegal characters lands in the catch below.
                    new FileInfo(absolutePath);
                    return absolutePath;
                }

                success = true;
                return RelativePath;
            }
            catch (ArgumentException)
            {
                success = false;
                // The caller still gets a path with the marker stripped, but success is false.
                return RelativePath.Replace(SourceTreeRootMarker, string.Empty);
            }
        }

        public ApplicationSettings()
        {
            // Uses half the logical processors, but at least one: 8 processors give 4, 3 give 1
            // (integer division) and 1 gives 1. This replaces the value set by the field
            // initializer.
            if (Math.Max(1, Environment.ProcessorCount) == 1)
            {
                this.ThreadCount = 1;
            }
            else
            {
                this.ThreadCount = Math.Max(1, Environment.ProcessorCount / 2);
            }
        }

        /// <summary>
        /// If UserName or SerialNumber is empty, the file is deleted. Otherwise the file holds the
        /// user name on its first line and the serial number on its second, in UTF-16. An existing
        /// file is read first and rewritten only when a line differs, so an unchanged file is never
        /// written.
        /// </summary>
        public void GenerateLicFile(string licenseFilePath)
        {
            if (0 == this.UserName.Length || 0 == this.SerialNumber.Length)
            {
                // File.Delete does not throw when the file is absent, so this branch also works
                // when no licence file exists yet.
                System.IO.File.Delete(licenseFilePath);
                return;
            }

            bool existingFileIsCorrect = false;

            if (System.IO.File.Exists(licenseFilePath))
            {
                // FileShare.ReadWrite lets this read succeed while another handle has the file
                // open for writing.
                System.IO.StreamReader fileStream = new System.IO.StreamReader(new System.IO.FileStream(licenseFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite), System.Text.Encoding.Unicode);

                string existingUserName = fileStream.ReadLine();
                string existingSerialNumber = fileStream.ReadLine();
                fileStream.Close();

                // If the file has fewer than two lines, ReadLine returns null, which never equals
                // a non-empty field, so the file is rewritten.
                if (this.UserName.Equals(existingUserName) && this.SerialNumber.Equals(existingSerialNumber))
                {
                    existingFileIsCorrect = true;
                }
            }

            if (!existingFileIsCorrect)
            {
                // FileMode.Create truncates any old content before the two lines are written.
                System.IO.StreamWriter fileStream = new System.IO.StreamWriter(new System.IO.FileStream(licenseFilePath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite), System.Text.Encoding.Unicode);
                fileStream.WriteLine(this.UserName);
                fileStream.WriteLine(this.SerialNumber);
                fileStream.Close();
            }
        }
    }
}
