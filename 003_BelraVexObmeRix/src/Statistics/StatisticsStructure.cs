/*
 * Defines the nested statistics tree the filter works on. A run holds its creation stamp and
 * per-analyzer groups, and each group maps warning codes to per-level counts of messages and
 * suppressed messages.
 */
using System;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Statistics
{
    public class MessageCountStatistics
    {
        public int MessagesCount;
        public int SuppressedMessagesCount;
    }
	
    public class ErrorCodeStatistics
    {
        /// <summary>
        /// Keyed by level number; the filter only ever removes keys 1 to 3.
        /// </summary>
        public SerializableDictionary<uint, MessageCountStatistics> Levels =
            new SerializableDictionary<uint, MessageCountStatistics>();
    }

    public class AnalyzerTypeStatistics
    {
        public SerializableDictionary<string, ErrorCodeStatistics> Codes = 
            new SerializableDictionary<string, ErrorCodeStatistics>();
    }

    public class AnalysisRunStatistics
    {
        /// <summary>
        /// Compared against the filter's inclusive MinStamp and MaxStamp to decide whether the
        /// whole run is kept.
        /// </summary>
        public DateTime CreationStamp;
        public SerializableDictionary<AnalyzerType, AnalyzerTypeStatistics> Groups = 
            new SerializableDictionary<AnalyzerType, AnalyzerTypeStatistics>();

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
        #region Public properties
        private string m_ErrorMessage;

        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set { m_ErrorMessage = value; }
        }
        #endregion // Public properties
    }
}
