/*
 * Defines the saved statistics, nested as run, then analyzer type, then warning code, then level,
 * then message counts. A run holds its creation time and a dictionary of groups keyed by analyzer
 * type. Each group maps code strings to per-code data, which maps a level number to its counts.
 * Every dictionary starts out empty rather than null.
 */
namespace BelraVex.ObmeRix.Statistics {
    using System;

    using CommonTypes;

    public class MessageCountStatistics {
        /// <summary>
        /// The real messages count
        /// </summary>
        public int MessagesCount;

        /// <summary>
        /// The suppressed messages count
        /// </summary>
        public int SuppressedMessagesCount;
    }

    public class ErrorCodeStatistics {
        /// <summary>
        /// The levels
        /// </summary>
        public SerializableDictionary<uint, MessageCountStatistics> Levels = new SerializableDictionary<uint, MessageCountStatistics>();
    }

    public class AnalyzerTypeStatistics {
        /// <summary>
        /// The codes
        /// </summary>
        public SerializableDictionary<string, ErrorCodeStatistics> Codes = new SerializableDictionary<string, ErrorCodeStatistics>();
    }

    public class AnalysisRunStatistics {
        /// <summary>
        /// The creation stamp
        /// </summary>
        public DateTime CreationStamp;

        /// <summary>
        /// The root
        /// </summary>
        public SerializableDictionary<AnalyzerType, AnalyzerTypeStatistics> Groups = new SerializableDictionary<AnalyzerType, AnalyzerTypeStatistics>();

        /// <summary>
        /// Leaves CreationStamp at DateTime.MinValue, which Filter drops whenever MinStamp is later
        /// than that.
        /// </summary>
        public AnalysisRunStatistics() {
        }

        public AnalysisRunStatistics(DateTime stamp) {
            CreationStamp = stamp;
        }
    }
}
