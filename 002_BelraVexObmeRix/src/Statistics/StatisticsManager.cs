/*
 * Records, per id, how many analyzer messages each run produced, and reads those records back.
 * Write groups the messages by analyzer type, error code and level, then saves them as
 * GZip-compressed XML at <root>/<id>/<stamp>.xml.zip, holding a named mutex while it writes.
 * EnumStatistics and Clear find the archives through GetStatisticsFiles. EnumStatistics reads them
 * in parallel, reports each unreadable file through the readStatisticErrors event and keeps one
 * run per calendar day. All callers share one instance through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Threading.Tasks;

using Microsoft.Win32;

using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Statistics
{
  /// <summary>
  /// Carries one formatted message that names the statistics file that could not be read and gives
  /// the exception text.
  /// </summary>
  public class StatisticsReadErrorEventArgs : EventArgs
  {
    private string m_ErrorMessage;
    public string ErrorMessage
    {
      get { return m_ErrorMessage; }
      set { m_ErrorMessage = value; }
    }
  }

  sealed internal class StatisticsManager
  {
    private static readonly StatisticsManager _instance = new StatisticsManager();

    public delegate void StatisticsReadErrorEventHandler(object sender, StatisticsReadErrorEventArgs args);
    /// <summary>
    /// Raised on EnumStatistics' worker threads, once for each file that fails to open or
    /// deserialize, so handlers may run concurrently.
    /// </summary>
    public event StatisticsReadErrorEventHandler readStatisticErrors;

    /// <summary> 
    /// Error handler.
    /// </summary>
    private void OnStatisticsReadError(StatisticsReadErrorEventArgs evArgs)
    {
      StatisticsReadErrorEventHandler d = readStatisticErrors;
      if (d != null)
        d(this, evArgs);
    }

    public string StatisticsRoot
    {
      get { return _statisticsRoot; }
    }

    public static StatisticsManager Instance
    {
      get { return _instance; }
    }

    /// <summary>
    /// Resolved once, when the singleton is built; every id folder and archive lives below this
    /// path.
    /// </summary>
    readonly string _statisticsRoot = Path.Combine(EnvironmentUtils.GetCurrentUserEVBENORDataFolder(), "Statistics");

    private StatisticsManager()
    {
    }

    public void Write(string id, DateTime stamp, IEnumerable<ErrorInfo> messages)
    {
      var log = new AnalysisRunStatistics(stamp);
      AppendMessageCodes(messages, log);

      // The name comes from DateTime.ToBinary, so two runs with the same stamp map to the same
      // file and the later write replaces the earlier one.
      var dataPath = _statisticsRoot + Path.DirectorySeparatorChar + id + Path.DirectorySeparatorChar + stamp.ToBinary() + ".xml.zip";
      if (!Directory.Exists(Path.GetDirectoryName(dataPath)))
        Directory.CreateDirectory(Path.GetDirectoryName(dataPath));

      // The mutex name is the hash of the full path, so two writers to the same archive take turns
      // instead of interleaving.
      EnvironmentUtils.ExecuteSynchronousOperationThroughMutex(() => WriteStatisticsEntry(dataPath, log),
                                                               dataPath.GetHashCode().ToString());
    }

    public IList<AnalysisRunStatistics> EnumStatistics(string id)
    {
      var stats = new List<AnalysisRunStatistics>();
      bool hasStat;
      var statisticsFiles = GetStatisticsFiles(id, out hasStat);

      if (!hasStat)
        return stats;

      var locker = new object();
      var po = new ParallelOptions();
      // Caps file reads at eight running at once.
      po.MaxDegreeOfParallelism = 8;

      Parallel.ForEach(statisticsFiles, po, statisticsFile =>
      {
        AnalysisRunStatistics run = null;
        try
        {
          run = ReadStatisticsEntry(statisticsFile);
        }
        catch(Exception ex)
        {
          var evArgs = new StatisticsReadErrorEventArgs {ErrorMessage = String.Format(Resources.StatisticsFailToOpen, statisticsFile, ex.Message)};
          OnStatisticsReadError(evArgs);
          return;
        }
        
        // Null when the XML deserializes to something other than AnalysisRunStatistics. The shared
        // list is not thread-safe, so adds go through the lock.
        if (run != null)
          lock (locker) stats.Add(run);
      });

      if (stats.Count == 0)
        return stats;

      // Пока что, если для одного дня данных больше одного, просто берем последние по времени.
      return stats.GroupBy(key => key.CreationStamp.Date).Select(group => group.OrderByDescending(item => item.CreationStamp).First()).ToList();
    }

    private AnalysisRunStatistics ReadStatisticsEntry(string entryName)
    {
      // FileShare.ReadWrite lets the read go ahead while another handle has the archive open for
      // writing.
      using (var stream = new GZipStream(new FileStream(entryName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), CompressionMode.Decompress))
      {
        // deserialize
        var xmlSer = new XmlSerializer(typeof(AnalysisRunStatistics));
        return xmlSer.Deserialize(stream) as AnalysisRunStatistics;
      }
    }

    private void WriteStatisticsEntry(string entryName, AnalysisRunStatistics run)
    {
        // FileMode.Create truncates an existing archive of the same name.
        using(var stream = new GZipStream(new FileStream(entryName, FileMode.Create), CompressionMode.Compress))
        {
          var xmlSer = new XmlSerializer(typeof(AnalysisRunStatistics));
          xmlSer.Serialize(stream, run);
        }
    }

    public void Clear(string id)
    {
      bool hasStat;
      var statisticsFiles = GetStatisticsFiles(id, out hasStat);
      if (hasStat)
        foreach (var statisticsFile in statisticsFiles)
          File.Delete(statisticsFile);
    }

    public List<string> GetStatisticsFolders()
    {
      var folders = new List<string>();

      if (Directory.Exists(_statisticsRoot))
      {
        foreach (var dir in Directory.GetDirectories(_statisticsRoot))
        {
          bool hasStat;
          // The folder's own name is used as the id. A folder is returned, as a full path, only if
          // it holds at least one archive.
          GetStatisticsFiles(Path.GetFileName(dir), out hasStat);
          if (hasStat)
            folders.Add(dir);
        }
      }

      return folders;
    }

    /// <summary>
    /// hasStat is true only when the id folder holds at least one *.xml.zip. Otherwise the method
    /// returns an empty array, never null.
    /// </summary>
    public string[] GetStatisticsFiles(string id, out bool hasStat)
    {
      var path = Path.Combine(_statisticsRoot, id);
      if (Directory.Exists(path))
      {
        var files = Directory.GetFiles(path, "*.xml.zip");
        if (files.Length > 0)
        {
          hasStat = true;
          return files;
        }
      }

      hasStat = false;
      return new string[0];
    }

    private void AppendMessageCodes(IEnumerable<ErrorInfo> data, AnalysisRunStatistics analyzerRun)
    {
      foreach (var item in data)
      {
        //посылать пустые сообщения в статистику не надо
        if (!string.IsNullOrEmpty(item.ErrorCode) && item.ErrorCode.Length >= 2)
        {
          // Builds analyzer type → error code → level → counters on demand. Example: two messages
          // with the same type, code and level, one of them retired, give MessagesCount 1 and
          // SuppressedMessagesCount 1.
          if (!analyzerRun.Groups.ContainsKey(item.AnalyzerType))
            analyzerRun.Groups.Add(item.AnalyzerType, new AnalyzerTypeStatistics());
          var analyzerLog = analyzerRun.Groups[item.AnalyzerType];
          ErrorCodeStatistics codeLog;
          if (analyzerLog.Codes.ContainsKey(item.ErrorCode))
            codeLog = analyzerLog.Codes[item.ErrorCode];
          else
          {
            codeLog = new ErrorCodeStatistics();
            analyzerLog.Codes.Add(item.ErrorCode, codeLog);
          }

          MessageCountStatistics countLog;
          if (codeLog.Levels.ContainsKey(item.Level))
            countLog = codeLog.Levels[item.Level];
          else
          {
            countLog = new MessageCountStatistics();
            codeLog.Levels.Add(item.Level, countLog);
          }

          if (item.IsRetired)
            countLog.SuppressedMessagesCount++;
          else
            countLog.MessagesCount++;
        }
      }
    }
  }
}
