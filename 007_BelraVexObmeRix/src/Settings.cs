/*
 * Holds the application's persistent state in ApplicationSettings, whose public fields and
 * initializers set both the stored format and the defaults used when no stored copy exists.
 * ApplicationSettings also converts file paths between absolute form and a form that starts with
 * SourceTreeRootMarker and is relative to SourceTreeRoot. It writes the user name and serial
 * number to a two-line Unicode file only when they differ from what that file holds. EnumConverter
 * maps between the two preprocessor enums by member name. LogFilterState turns a map of analyzer
 * types to level numbers into a filter over Analyzer and Level columns.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BelraVex.ObmeRix.CommonTypes;
using System.IO;
using System.Text;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Tokens for ExternalToolCommandLine; the default command line in ApplicationSettings uses
    /// %code, %message, %filename and %line.
    /// </summary>
    public class ExternalToolFormatingIndexes
    {
        public const string FormatMessage = "%message";
        public const string FormatCode = "%code";
        public const string FormatFile = "%filepath";
        public const string FormatProject = "%project";
        public const string FormatComment = "%comment";
        public const string FormatFilename = "%filename";
        public const string FormatLine = "%line";
    }

    /// <summary>
    /// Sizes and visibility flags for the message table, stored as a nested element of
    /// ApplicationSettings. XML serialization skips consts and readonly fields, so
    /// MinSizeResizable, FavIcon, Level and FalseAlarm are never saved and always keep these
    /// values, while the writable fields round-trip through the settings file.
    /// </summary>
    public class ColumnStates
    {
        public const int MinSizeResizable = 30;

        public readonly int FavIcon = 21;
        public readonly int Level = 20;

        public bool Project_IsVisible = false;

        public bool Order_IsVisible = false;
        public int Order = 60;

        public int ErrorCode = 65;
        public int Message = 300;
        public int Project = 200;

        /// <summary>
        /// отображаемое имя файла в таблице
        /// </summary>
        public int ShortFile = 200;

        public int Line = 110;
        public readonly int FalseAlarm = 50;
    }

    /// <summary>
    /// Converts by member name rather than numeric value, ignoring case, so the two enums may order
    /// their members differently. When a name has no counterpart, Enum.Parse throws, the exception
    /// is swallowed and the preset VisualCPP member is returned.
    /// </summary>
    public sealed class EnumConverter
    {
        public static PreprocessorEnum ToPreprocessorEnum(PreprocessorOptions initial)
        {
            PreprocessorEnum dataMember = PreprocessorEnum.VisualCPP;
            try
            {
                // For example, PreprocessorOptions.VisualCPP becomes the text VisualCPP, which
                // parses to PreprocessorEnum.VisualCPP.
                dataMember = (PreprocessorEnum)Enum.Parse(typeof(PreprocessorEnum), initial.ToString(), true);
            }
            catch (Exception)
            {
            }
            return dataMember;
        }

        public static PreprocessorOptions ToPreprocessorOptions(PreprocessorEnum initial)
        {
            PreprocessorOptions dataMember = PreprocessorOptions.VisualCPP;
            try
            {
                dataMember = (PreprocessorOptions)Enum.Parse(typeof(PreprocessorOptions), initial.ToString(), true);
            }
            catch (Exception)
            {
            }
            return dataMember;
        }
    }

    /// <summary>
    /// Класс, хранящий состояние приложения (настройки).
    /// Размещён в отдельном файле для удобства 
    /// создания формы настроек в сторонних приложениях
    /// </summary>
    public class ApplicationSettings
    {
        /// <summary>
        /// Маркер корня дерева с исходными кодами
        /// </summary>
        public const string SourceTreeRootMarker = "|?|";

        /// <summary>
        /// Названия кнопок, которые НЕ должны становиться нажатыми при открытии нового решения
        /// </summary>
        public string UncheckedButtons = "toolstrip_L3Warnings toolStripButton_OP toolStripButton_64 toolStripButton_MP toolStripButton_Options toolStripButtonRetired";

        /// <summary>
        /// а выводить ВООБЩЕ ВСЕ сообщения
        /// </summary>
        public bool FalseAlarmsEnabled;

        public bool EnableSuppressedMessagesInStatistics;

        /// <summary>
        /// фильтры для сообщений в логе 
        /// </summary>
        public SerializableDictionary<AnalyzerType, List<uint>> StatisticsFilter = new SerializableDictionary<AnalyzerType, List<uint>>();

        public string[] Filters = new string[0];
        /// <summary>
        /// Masks that name files, not folders. When settings saved before 4.51 are upgraded,
        /// SettingsManager moves each mask containing a slash or backslash into PathMasks and drops
        /// patterns that Utility.IsMaskPatternSupported rejects.
        /// </summary>
        public string[] FileMasks = new[] {"*.tlh", "*.tli"};
        public string[] FalseAlarmComment = new[] {String.Empty};

        /// <summary>
        /// Path fragments, most wrapped in backslashes on both sides. The upgrade steps for
        /// settings saved before 4.52 and 4.55 append the wxWidgets and libtiff entries, so
        /// upgraded lists gain the same two entries that fresh defaults already have.
        /// </summary>
        public string[] PathMasks = new[]
                                        {
                                            "\\boost\\",
                                            "\\zlib\\",
                                            "\\png\\",
                                            "\\libpng\\",
                                            "\\pnglib\\",
                                            "\\freetype\\",
                                            "\\ImageMagick\\",
                                            "\\jpeglib\\",
                                            "\\libxml\\",
                                            "\\libxslt\\",
                                            "\\tifflib\\",
                                            "\\wxWidgets\\",
                                            "\\libtiff\\",
                                            "\\mesa\\",
                                            "\\cximage\\",
                                            "\\bzip2-",
                                            "\\bzip2\\"
                                        };

        public bool RemoveIntermediateFiles = true;
        public bool IncrementalAnalysis = true;
        public bool UseSolutionFolderAsInitial = true;

        public bool EnableMSBuildIntegration;

        /// <summary>
        /// Глушим другие языки
        /// </summary>
        public bool DisableCSAnalysis = true;

        /// <summary>
        /// Together with SerialNumber, written by GenerateLicFile; if either one is empty, that
        /// file is deleted instead. ImportConfig and ResetToDefaults carry both values over to the
        /// new settings object.
        /// </summary>
        public string UserName = String.Empty;
        public string SerialNumber = String.Empty;
        public int ThreadCount = Math.Max(1, Environment.ProcessorCount);

        public bool CheckForNewVersions = true;

        /// <summary>
        /// Выбранный препроцессор
        /// </summary>
        public PreprocessorOptions Preprocessor = PreprocessorOptions.VisualCPPAfterClang;

        /// <summary>
        /// Типы для анализа без проверки массивов 
        /// </summary>
        public string TypesForNonLargeArrays = string.Empty;

        /// <summary>
        /// Корень дерева с исходниками
        /// </summary>
        public string SourceTreeRoot = string.Empty;

        /// <summary>
        /// Настройки таблицы сообщений
        /// </summary>
        public ColumnStates ColumnStates = new ColumnStates();
        public bool ShowEVBENORTrayIcon = true;

        /// <summary>
        /// Сохранять ли статистику по проекту а не по решению в статистике
        /// </summary>
        public bool SaveProjectGroupStatistics = true;
        public IncrementalDepthLevels IncrementalDepthLevel = IncrementalDepthLevels.Show_Level1_and_Level2;

        /// <summary>
        /// Коммандная строка внешнего тула
        /// </summary>
        public string ExternalToolCommandLine =
            @"/c echo %code %message %filename [%line] >> """ + Environment.GetFolderPath(Environment.SpecialFolder.Personal)
            + Path.DirectorySeparatorChar +
            "ObmeRixExternaltoolExample.txt" +
            @""" && notepad """ + Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
            Path.DirectorySeparatorChar +
            "ObmeRixExternaltoolExample.txt" + @"""";

        /// <summary>
        /// Путь внешнего тула
        /// </summary>
        public string ExternalToolPath =
            Environment.GetFolderPath(Environment.SpecialFolder.System) + Path.DirectorySeparatorChar + "cmd.exe";

        /// <summary>
        /// "Задетекченные" типы
        /// </summary>
        public string SafeTypes = String.Empty;

        /// <summary>
        /// Сохранять или нет после каждого пометки сообщения как товарищеского огня
        /// </summary>
        public bool SaveAfterEachMarkAsFalseAlarm = true;
        public bool DontCloseAfterAnalysis;
        public bool Disable64BitAnalysis;
        public bool DisableGAAnalysis;
        public bool DisableOPAnalysis;
        public AnalysisTimeout AnalysisTimeout = AnalysisTimeout.After_10_minutes;
        public bool PerformPreBuildStep;
        /// <summary>
        /// Enum fields without an initializer start at the member whose value is zero, and a fresh
        /// settings object saves that member.
        /// </summary>
        public SaveModifiedLogStates SaveModifiedLog;
        public TraceMode TraceModeEVBENOR;
        public IntegratedHelpLanguage HelpLanguage;
        public FileModifIntervals ModifInterval;

        /// <summary>
        /// список заглушенных сообщений. 
        /// 
        /// Формат хранения сообщений:
        /// "Vxxx Vyyy ... Vzzz".
        /// Между сообщениями - пробел - для удобства
        /// чтения конфигурационного xml файла.
        /// </summary>
        public string DisableDetectableErrors =
            "V001 V122 V126 V201 V202 V203 V1006 V2001 V2002 V2003 V2004 V2005 V2006 V2007 V2008 V2009 V2010 V2011 V2012 V2013 ";

        /// <summary>
        /// Версия приложения, сохранившего настройки
        /// </summary>
        public string Version = string.Empty;

        /// <summary>
        /// Заменить переданный полный путь на относительный (при наличии корня).
        /// Полученный путь - относительный с префиксом SourceTreeRootMarker.
        /// </summary>
        /// <param name="AbsolutePath">Полный путь</param>
        /// <returns>Относительный путь</returns>
        public string TransformPathToRelative(string AbsolutePath)
        {
            // A path that already starts with the marker is returned as is, so converting twice
            // gives the same result.
            if (AbsolutePath.StartsWith(SourceTreeRootMarker))
            {
                return AbsolutePath;
            }

            // True for a null root and for one that is empty or only whitespace; in each case no
            // root applies and the path stays unchanged.
            if (SourceTreeRoot != null && string.IsNullOrEmpty(SourceTreeRoot.Trim()) || SourceTreeRoot == null)
            {
                return AbsolutePath;
            }

            string root = SourceTreeRoot;

            // The trailing separator makes the prefix test match only at a folder boundary. With
            // root C:\src, the path C:\src2\a.cpp would otherwise count as inside the root.
            if (!(root.EndsWith(Path.DirectorySeparatorChar.ToString())))
                root += Path.DirectorySeparatorChar;

            if (!AbsolutePath.StartsWith(root, StringComparison.InvariantCultureIgnoreCase))
            {
                return AbsolutePath;
            }

            // The root is escaped because backslashes and dots are regex metacharacters. A count
            // of 1 replaces only the first match, which the StartsWith check has placed at the
            // start. Example: root C:\src and path C:\SRC\lib\a.cpp give |?|\lib\a.cpp.
            var regex = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(root), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string ret = regex.Replace(AbsolutePath, SourceTreeRootMarker + Path.DirectorySeparatorChar, 1);
            return ret;
        }

        /// <summary>
        /// Заменить переданный относительный путь на полный (при наличии корня дерева исходников)
        /// </summary>
        /// <param name="RelativePath">Относительный путь</param>
        /// <returns>Полный путь</returns>
        public string TransformPathToAbsolute(string RelativePath)
        {
            bool success;
            return TransformPathToAbsolute(RelativePath, out success);
        }

        /// <summary>
        /// Заменить переданный относительный путь на полный (при наличии корня дерева исходников)
        /// </summary>
        /// <param name="RelativePath">Относительный путь</param>
        /// <param name="success">Указывает, была ли произведена трансформация</param>
        /// <returns>Полный путь</returns>
        public string TransformPathToAbsolute(string RelativePath, out bool success)
        {
            success = false;
            try
            {
                // Only paths that start with the marker need expanding; any other path is treated
                // as already absolute and returned unchanged with success true.
                if (RelativePath.StartsWith(SourceTreeRootMarker,
                                            StringComparison.InvariantCultureIgnoreCase))
                {
                    string SourceTreeRoot_NotNull = string.Empty;

                    // With no root set, success stays false and the marker is replaced by an empty
                    // string, so |?|\lib\a.cpp comes back as \lib\a.cpp.
                    if (!string.IsNullOrEmpty(this.SourceTreeRoot))
                    {
                        success = true;
                        SourceTreeRoot_NotNull = SourceTreeRoot;
                    }
                    else
                    {
                        success = false;
                    }

                    // Trailing separators are trimmed from the root because the relative part
                    // keeps the separator after the marker. Root C:\src\ and |?|\lib\a.cpp give
                    // C:\src\lib\a.cpp. Replace substitutes every occurrence of the marker, not
                    // only the leading one.
                    string fullpath = RelativePath.Replace(SourceTreeRootMarker, SourceTreeRoot_NotNull.TrimEnd(Path.DirectorySeparatorChar));
                    // Building a FileInfo checks the combined path; if its constructor rejects it
                    // with an ArgumentException, the catch below strips the marker and reports
                    // failure.
                    FileInfo res = new FileInfo(fullpath);

                    return fullpath;
                }
                success = true;
                return RelativePath;
            }
            catch (ArgumentException)
            {
                success = false;
                return RelativePath.Replace(SourceTreeRootMarker, string.Empty);
            }
        }

        /// <summary>
        /// Запись данных о пользователе для последующего (упрощённого) 
        /// определения его подлинности при каждом новом входе.
        /// </summary>
        /// <param name="licenseFilePath">Путь к lic файлу</param>
        public void GenerateLicFile(string licenseFilePath)
        {
            // With an empty user name or serial number there is nothing to record, so any existing
            // file is removed; File.Delete does nothing when the file is absent.
            if (UserName.Length == 0 || SerialNumber.Length == 0)
            {
                File.Delete(licenseFilePath);
                return;
            }

            bool upToDate = false;
            // проверяем необходимость перегенерации и перезаписи lic-файла
            if (File.Exists(licenseFilePath))
            {
                // The file is read with the same Unicode encoding and line order used to write it.
                // The comparison is ordinal and case-sensitive, so any change in either value
                // forces a rewrite.
                FileStream licFile = new FileStream(licenseFilePath, FileMode.Open,
                                                    FileAccess.Read, FileShare.ReadWrite);

                TextReader textReader = new StreamReader(licFile, Encoding.Unicode);
                string UserName_old = textReader.ReadLine();
                string SerialNumber_old = textReader.ReadLine();
                textReader.Close();

                if (UserName.Equals(UserName_old) && SerialNumber.Equals(SerialNumber_old))
                {
                    upToDate = true;
                }
            }

            if (!upToDate)
            {
                // FileMode.Create truncates an existing file, so the result is exactly two lines:
                // the user name, then the serial number.
                FileStream str = new FileStream(licenseFilePath, FileMode.Create,
                                                FileAccess.ReadWrite, FileShare.ReadWrite);

                TextWriter textWriter = new StreamWriter(str, Encoding.Unicode);
                textWriter.WriteLine(UserName);
                textWriter.WriteLine(SerialNumber);
                textWriter.Close();
            }
        }
    }

    /// <summary>
    /// Класс - для сохранения фильтров лога
    /// </summary>
    public sealed class LogFilterState
    {
        /// <summary>
        /// ToString returns one of these labels; it tells only whether any analyzer has an entry,
        /// not which levels are chosen.
        /// </summary>
        private const string outputFilterSet = "Output log filter enabled";
        private const string outputFilterNotSet = "No filters specified";
        private readonly SerializableDictionary<AnalyzerType, List<UInt32>> _filteringOptions = new SerializableDictionary<AnalyzerType, List<UInt32>>();

        /// <summary>
        /// Keeps the caller's dictionary object itself, so later changes to it show through
        /// FilteringOptions, ToString and CreateTableFilter.
        /// </summary>
        public LogFilterState(SerializableDictionary<AnalyzerType, List<UInt32>> filteringOptions)
        {
            _filteringOptions = filteringOptions;
        }

        public SerializableDictionary<AnalyzerType, List<UInt32>> FilteringOptions
        {
            get { return _filteringOptions; }
        }

        public override string ToString()
        {
            if (_filteringOptions.Keys.Count > 0)
                return outputFilterSet;
            return outputFilterNotSet;
        }

        /// <summary>
        /// Builds one group per analyzer, joined by OR. Each group matches the analyzer's numeric
        /// enum value and any of its levels. Example: analyzer value 1 with levels 10 and 20, plus
        /// analyzer 2 with level 5, gives (Analyzer = '1' AND (Level = '10' OR Level = '20')) OR
        /// (Analyzer = '2' AND (Level = '5')). An empty dictionary yields an empty string.
        /// </summary>
        public string CreateTableFilter()
        {
            string filter = string.Empty;

            foreach (KeyValuePair<AnalyzerType, List<UInt32>> kvPair in _filteringOptions)
            {
                if (!string.IsNullOrEmpty(filter))
                    filter += " OR ";

                filter += "(Analyzer = '" + (int)kvPair.Key + "' AND (";
                int j = 0;

                foreach (UInt32 typeId in kvPair.Value)
                {
                    int type = (int)typeId;
                    // j counts the levels already written in the current group, so OR goes only
                    // between them.
                    if (j > 0)
                        filter += " OR ";
                    filter += "Level = '" + type + "'";
                    j++;
                }

                filter += "))";
            }

            return filter;
        }
    }
}
