/*
 * Keeps message counts per analysis run on disk, as one gzip-compressed XML file per run in a
 * folder named by id. Write turns a message list into nested counts and saves them under a file
 * named after the run stamp, inside a mutex-guarded operation keyed by that path. EnumStatistics
 * reads every file back, reports unreadable ones through readStatisticErrors instead of throwing,
 * and keeps only the latest run of each calendar day. Clear and GetStatisticsFolders find files
 * through GetStatisticsFiles.
 */
using System;
using System.Collections.Generic;
using BelraVex.ObmeRix.CommonTypes;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Linq;

namespace BelraVex.ObmeRix.Statistics
{
    /// <summary>
    /// Counts for one level of one code. Retired messages go only to SuppressedMessagesCount, so
    /// the two counts never overlap.
    /// </summary>
    public class MessageCountStatistics
    {
        public int MessagesCount;
        public int SuppressedMessagesCount;
    }

    public class ErrorCodeStatistics
    {
        public SerializableDictionary<uint, MessageCountStatistics> Levels = new SerializableDictionary<uint, MessageCountStatistics>();
    }

    public class AnalyzerTypeStatistics
    {
        public SerializableDictionary<string, ErrorCodeStatistics> Codes = new SerializableDictionary<string, ErrorCodeStatistics>();
    }

    /// <summary>
    /// Root object of a saved file, nested as analyzer type, then error code, then level.
    /// XmlSerializer needs the empty constructor.
    /// </summary>
    public class AnalysisRunStatistics
    {
        public DateTime CreationStamp;
        public SerializableDictionary<AnalyzerType, AnalyzerTypeStatistics> Groups = new SerializableDictionary<AnalyzerType, AnalyzerTypeStatistics>();

        public AnalysisRunStatistics()
        {
        }

        public AnalysisRunStatistics(DateTime stamp)
        {
            CreationStamp = stamp;
        }
    }

    public class StatisticsReadErrorEventArgs : EventArgs
    {
        string m_ErrorMessage;

        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set { m_ErrorMessage = value; }
        }
    }

    internal sealed class StatisticsManager
    {
        public delegate void StatisticsReadErrorEventHandler(object sender, StatisticsReadErrorEventArgs args);

        public event StatisticsReadErrorEventHandler readStatisticErrors;

        private void OnStatisticsReadError(StatisticsReadErrorEventArgs evArgs)
        {
            if (readStatisticErrors != null)
                readStatisticErrors(this, evArgs);
        }

        /// <summary>
        /// Each id gets its own subfolder here, and every other path in this class is built from
        /// it.
        /// </summary>
        private readonly string _statisticsRoot = Path.Combine(EnvironmentUtils.GetCurrentUserEVBENORDataFolder(), "Statistics");

        private StatisticsManager()
            : base()
        {
        }

        public string StatisticsRoot { get { return _statisticsRoot; } }

        /// <summary>
        /// The constructor is private, so all callers share this instance, its root path and its
        /// event subscribers.
        /// </summary>
        private static readonly StatisticsManager _instance = new StatisticsManager();

        public static StatisticsManager Instance
        {
            get { return _instance; }
        }

        public void Write(string id, DateTime stamp, IEnumerable<ErrorInfo> messages)
        {
            AnalysisRunStatistics run = new AnalysisRunStatistics(stamp);

            AppendMessageCodes(messages, run);

            // For example, id MySolution gives the root, then MySolution, then the stamp's
            // ToBinary value plus .xml.zip. A second write with the same id and stamp replaces the
            // first.
            string dataPath = string.Format(@"{0}{1}{2}{1}{3}.xml.zip", _statisticsRoot, Path.DirectorySeparatorChar, id, stamp.ToBinary());

            if (!Directory.Exists(Path.GetDirectoryName(dataPath)))
                Directory.CreateDirectory(Path.GetDirectoryName(dataPath));

            EnvironmentUtils.ExecuteSynchronousOperationThroughMutex(() => WriteStatisticsEntry(dataPath, run), dataPath.GetHashCode().ToString());
        }

        /// <summary>
        /// Returns an empty list when the id folder is missing or empty, or when no file could be
        /// read.
        /// </summary>
        public IList<AnalysisRunStatistics> EnumStatistics(string id)
        {
            IList<AnalysisRunStatistics> entries = new List<AnalysisRunStatistics>();

            bool hasStatistics;

            IEnumerable<string> dataSources = GetStatisticsFiles(id, out hasStatistics);

            if (!hasStatistics)
                return entries;

            foreach (var dataPath in dataSources)
            {
                AnalysisRunStatistics entry = null;

                try
                {
                    entry = ReadStatisticsEntry(dataPath);
                }
                catch (Exception e)
                {
                    StatisticsReadErrorEventArgs readEventArgs = new StatisticsReadErrorEventArgs() { ErrorMessage = String.Format(AnalyzerResources.StatisticsFailToOpen, dataPath, e.Message) };
                    OnStatisticsReadError(readEventArgs); 
                    continue;
                }

                if (entry != null)
                    entries.Add(entry);
            }

            if (entries.Count == 0)
                return entries;

            // Runs at 09:00 and 17:30 on one day and at 10:00 on the next leave only the 17:30 and
            // 10:00 entries. Days keep the order in which they first appear in the file list, not
            // date order.
            var filteredEntries = entries.GroupBy(key => key.CreationStamp.Date)
                                          .Select(group => group.OrderByDescending(item => item.CreationStamp).First());
            return filteredEntries.ToList();
        }

        AnalysisRunStatistics ReadStatisticsEntry(string entryName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AnalysisRunStatistics));

            // Disposing the GZipStream also closes the FileStream. FileMode.Open throws if the
            // file is gone, and EnumStatistics turns that into a read-error event.
            using (GZipStream stream = new GZipStream(new FileStream(entryName, FileMode.Open, FileAccess.Read, FileShare.Read), CompressionMode.Decompress))
            {
                object deserializedObj = serializer.Deserialize(stream);
                return deserializedObj as AnalysisRunStatistics;
            }
        }

        void WriteStatisticsEntry(string entryName, AnalysisRunStatistics run)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AnalysisRunStatistics));

            // FileMode.Create truncates any existing file with the same name.
            using (GZipStream zipStream = new GZipStream(new FileStream(entryName, FileMode.Create), CompressionMode.Compress))
            {
                serializer.Serialize(zipStream, run);
            }
        }

        /// <summary>
        /// Deletes only this id's .xml.zip files and leaves the folder and any other files. A
        /// failing delete stops the loop and throws.
        /// </summary>
        public void Clear(string id)
        {
            bool hasStatistics;

            IEnumerable<string> dataSources = GetStatisticsFiles(id, out hasStatistics);

            if (hasStatistics)
            {
                foreach (var dataPath in dataSources)
                {
                    File.Delete(dataPath);
                }
            }
        }

        /// <summary>
        /// Returns the full paths of subfolders that hold at least one statistics file. The
        /// folder's own name serves as the id, because GetStatisticsFiles joins that id to the
        /// root.
        /// </summary>
        public List<string> GetStatisticsFolders()
        {
            List<string> result = new List<string>();

            if (Directory.Exists(_statisticsRoot))
            {
                foreach (var folder in Directory.GetDirectories(_statisticsRoot))
                {
                    bool hasStat;
                    GetStatisticsFiles(Path.GetFileName(folder), out hasStat);
                    if (hasStat)
                        result.Add(folder);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns full file paths, or an empty array with hasStat false when the folder is missing
        /// or holds no .xml.zip file.
        /// </summary>
        public string[] GetStatisticsFiles(string id, out bool hasStat)
        {
            string dataPath = Path.Combine(_statisticsRoot, id);

            if (Directory.Exists(dataPath))
            {
                string[] files = Directory.GetFiles(dataPath, "*.xml.zip");
                if (files.Length > 0)
                {
                    hasStat = true;
                    return files;
                }
            }
            hasStat = false;
            return new string[]{};
        }

        /// <summary>
        /// Creates each analyzer, code and level bucket the first time it is seen. For example, two
        /// messages with the same analyzer, code AB12 and level 1, one of them retired, give
        /// MessagesCount 1 and SuppressedMessagesCount 1.
        /// </summary>
        void AppendMessageCodes(IEnumerable<ErrorInfo> data, AnalysisRunStatistics analyzerRun)
        {
            foreach (var error in data)
            {
                // Codes that are null, empty or one character long are not counted at all.
                if ((string.IsNullOrEmpty(error.ErrorCode)) || (error.ErrorCode.Length < 2))
                    continue;

                if (!analyzerRun.Groups.ContainsKey(error.AnalyzerType))
                    analyzerRun.Groups.Add(error.AnalyzerType, new AnalyzerTypeStatistics());

                AnalyzerTypeStatistics group = analyzerRun.Groups[error.AnalyzerType];

                ErrorCodeStatistics code;

                if (group.Codes.ContainsKey(error.ErrorCode))
                    code = group.Codes[error.ErrorCode];
                else
                {
                    code = new ErrorCodeStatistics();
                    group.Codes.Add(error.ErrorCode, code);
                }

                MessageCountStatistics level;

                if (code.Levels.ContainsKey(error.Level))
                    level = code.Levels[error.Level];
                else
                {
                    level = new MessageCountStatistics();
                    code.Levels.Add(error.Level, level);
                }

                if (error.IsRetired)
                    ++level.SuppressedMessagesCount;
                else
                    ++level.MessagesCount;
            }
        }
    }
}
