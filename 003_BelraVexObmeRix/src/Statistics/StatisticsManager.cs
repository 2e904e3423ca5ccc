/*
 * Singleton that stores one compressed statistics file per analysis run under a folder named by
 * id, and reads them back. Write tallies messages by analyzer type, error code and level into an
 * AnalysisRunStatistics, then serializes it as gzip XML through
 * ExecuteSynchronousOperationThroughMutex, keyed by the path's hash code. EnumStatistics
 * deserializes a folder's files in parallel, reports unreadable ones through readStatisticErrors,
 * and keeps the latest run of each day. Clear and GetStatisticsFolders use the same file lookup as
 * EnumStatistics.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using System.Xml.Serialization;
using System.Threading.Tasks;

using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Statistics
{
	sealed class StatisticsManager
	{
		public delegate void StatisticsReadErrorEventHandler(Object sender, StatisticsReadErrorEventArgs args);
		public event StatisticsReadErrorEventHandler readStatisticErrors;

		/// <summary>
		/// Raised from Parallel.ForEach workers, so handlers can run on several threads at once.
		/// </summary>
		private void OnStatisticsReadError(StatisticsReadErrorEventArgs evArgs)
		{
			if (readStatisticErrors != null)
			{
				readStatisticErrors(this, evArgs);
			}
		}

		private readonly string _statisticsRoot =
			Path.Combine(EnvironmentUtils.GetCurrentUserEVBENORDataFolder(), "Statistics");

		public string StatisticsRoot
		{
			get { return _statisticsRoot; }
		}

		private static readonly StatisticsManager _instance =
			new StatisticsManager();

		public static StatisticsManager Instance
		{
			get { return StatisticsManager._instance; }
		}

		private StatisticsManager()
		{
		}

		public void Write(string id, DateTime stamp, IEnumerable<ErrorInfo> messages)
		{
			var run = new AnalysisRunStatistics(stamp);
			AppendMessageCodes(messages, run);
			// The name is stamp.ToBinary() plus ".xml.zip"; a second run with the same stamp
			// overwrites the file, since it opens with FileMode.Create.
			string dataPath = _statisticsRoot + Path.DirectorySeparatorChar + id
							+ Path.DirectorySeparatorChar + stamp.ToBinary() + ".xml.zip";

			if (!Directory.Exists(Path.GetDirectoryName(dataPath)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(dataPath));
			}

			EnvironmentUtils.ExecuteSynchronousOperationThroughMutex(() => WriteStatisticsEntry(dataPath, run), dataPath.GetHashCode().ToString());
		}

		public IList<AnalysisRunStatistics> EnumStatistics(string id)
		{
			IList<AnalysisRunStatistics> stats = new List<AnalysisRunStatistics>();
			bool hasStat;
			IEnumerable<string> files = GetStatisticsFiles(id, out hasStat);
			if (!hasStat)
			{
				return stats;
			}

			object locker = new object();

			var opt = new ParallelOptions();
			// At most eight files are read at the same time.
			opt.MaxDegreeOfParallelism = 8;

			Parallel.ForEach(
				files,
				opt,
				statisticsFile =>
				{
					AnalysisRunStatistics statisticsEntry = null;

					try
					{
						statisticsEntry = ReadStatisticsEntry(statisticsFile);
					}
					catch (Exception ex)
					{
						var args = new StatisticsReadErrorEventArgs()
						{
							ErrorMessage = string.Format(
								Resources.StatisticsFailToOpen, 
								statisticsFile, 
								ex.Message)
						};
						OnStatisticsReadError(args);

						// A file that fails to read is reported and skipped; the other files are
						// still read.
						return;
					}

					if (statisticsEntry != null)
					{
						// List is not thread-safe, so additions from parallel workers are
						// serialized.
						lock (locker)
						{
							stats.Add(statisticsEntry);
						}
					}
				});

			if (stats.Count == 0)
			{
				return stats;
			}

			// Groups runs by the calendar date of CreationStamp and keeps the latest one, e.g.
			// runs at 09:00 and 17:00 on one day leave only 17:00. Days come out in the order
			// their runs were added, which depends on when the parallel reads finished.
			var sorted = from item in stats group item by item.CreationStamp.Date into dayGroup
						 select dayGroup.OrderByDescending(item => item.CreationStamp).First();
			return sorted.ToList();
		}

		private AnalysisRunStatistics ReadStatisticsEntry(string entryName)
		{
			// FileShare.Read lets other readers open the same file meanwhile.
			using (Stream stream = new GZipStream(new FileStream(entryName, FileMode.Open, FileAccess.Read, FileShare.Read), CompressionMode.Decompress))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(AnalysisRunStatistics));
				return serializer.Deserialize(stream) as AnalysisRunStatistics;
			}
		}

		private void WriteStatisticsEntry(string entryName, AnalysisRunStatistics run)
		{
			using (Stream stream = new GZipStream(new FileStream(entryName, FileMode.Create), CompressionMode.Compress))
			{
				XmlSerializer _XmlSerializer = new XmlSerializer(typeof(AnalysisRunStatistics));
				_XmlSerializer.Serialize(stream, run);
			}
		}

		/// <summary>
		/// Deletes only the .xml.zip files; the folder itself stays.
		/// </summary>
		public void Clear(string id)
		{
			bool hasStat;
			var files = GetStatisticsFiles(id, out hasStat);
			if (hasStat)
			{
				foreach (string file in files)
				{
					File.Delete(file);
				}
			}
		}

		public List<string> GetStatisticsFolders()
		{
			List<string> output = new List<string>();

			if (Directory.Exists(_statisticsRoot))
			{
				string[] dirs = Directory.GetDirectories(_statisticsRoot);
				foreach (string dir in dirs)
				{
					bool hasStat;
					// The folder name is taken as the id; only folders holding at least one
					// .xml.zip file are returned, as full paths.
					GetStatisticsFiles(Path.GetFileName(dir), out hasStat);
					if (hasStat)
					{
						output.Add(dir);
					}
				}
			}

			return output;
		}

		/// <summary>
		/// Gives an empty array and false when the folder is missing or has no .xml.zip files.
		/// </summary>
		public string[] GetStatisticsFiles(string id, out bool hasStat)
		{
			string dirPath = Path.Combine (_statisticsRoot, id);
			if (Directory.Exists(dirPath))
			{
				string[] files = Directory.GetFiles(dirPath, "*.xml.zip");
				if (files.Length > 0)
				{
					hasStat = true;
					return files;
				}
			}
			
			hasStat = false;
			return new string[] { };
			
		}

		private void AppendMessageCodes(IEnumerable<ErrorInfo> data, AnalysisRunStatistics analyzerRun)
		{
			foreach (var message in data)
			{
				// Error codes that are null, empty or one character long are not counted.
				if (String.IsNullOrEmpty(message.ErrorCode) || message.ErrorCode.Length < 2)
				{
					continue;
				}

				// Group, code and level entries are created the first time they are met; retired
				// messages add to the suppressed count instead of the message count.
				if (!analyzerRun.Groups.ContainsKey(message.AnalyzerType))
				{
					analyzerRun.Groups.Add(message.AnalyzerType, new AnalyzerTypeStatistics());
				}
				var analyzerGroup = analyzerRun.Groups[message.AnalyzerType];

				ErrorCodeStatistics code;
				if (analyzerGroup.Codes.ContainsKey(message.ErrorCode))
				{
					code = analyzerGroup.Codes[message.ErrorCode];
				}
				else
				{
					code = new ErrorCodeStatistics();
					analyzerGroup.Codes.Add(message.ErrorCode, code);
				}

				MessageCountStatistics level;
				if (code.Levels.ContainsKey(message.Level))
				{
					level = code.Levels[message.Level];
				}
				else
				{
					level = new MessageCountStatistics();
					code.Levels.Add(message.Level, level);
				}

				if (message.IsRetired)
				{
					level.SuppressedMessagesCount++;
				}
				else
				{
					level.MessagesCount++;
				}
			}
		}
	}
}
