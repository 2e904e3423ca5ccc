/*
 * Draws the statistics of past runs as a line chart in Microsoft Excel, reached through COM by its
 * ProgID: one row per run (its date) and one column per analyzer group, each cell the number of
 * messages of that group in that run (suppressed messages added when asked for).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Statistics
{
    internal sealed class ExcelChartGenerator : IDisposable
    {
        private const string ExcelProgId = "Excel.Application";
        private const int xlLine = 4;

        private static readonly AnalyzerType[] ChartedGroups =
        {
            AnalyzerType.General, AnalyzerType.Optimization, AnalyzerType.Viva64, AnalyzerType.CustomerSpecific
        };

        private readonly IList<AnalysisRunStatistics> _stats;
        private object _excel;

        public ExcelChartGenerator(IList<AnalysisRunStatistics> stats)
        {
            _stats = stats;
        }

        /// <summary>False also where there is no COM activation to reach Excel by (Mono throws there).</summary>
        public static bool IsExcelInstalled
        {
            get
            {
                try
                {
                    return Type.GetTypeFromProgID(ExcelProgId) != null;
                }
                catch (NotImplementedException)
                {
                    return false;
                }
            }
        }

        public bool Render(out string errorMessage, bool includeSuppressed)
        {
            errorMessage = string.Empty;
            Type excelType = Type.GetTypeFromProgID(ExcelProgId);
            if (excelType == null)
            {
                errorMessage = Resources.StatisticsExcelNotFound;
                return false;
            }

            _excel = Activator.CreateInstance(excelType);
            dynamic excel = _excel;
            dynamic sheet = excel.Workbooks.Add().Worksheets[1];

            sheet.Cells[1, 1] = "Date";
            for (int col = 0; col < ChartedGroups.Length; col++)
                sheet.Cells[1, col + 2] = ChartedGroups[col].ToString();

            var runs = _stats.OrderBy(run => run.CreationStamp).ToList();
            for (int row = 0; row < runs.Count; row++)
            {
                sheet.Cells[row + 2, 1] = runs[row].CreationStamp.ToString("g");
                for (int col = 0; col < ChartedGroups.Length; col++)
                    sheet.Cells[row + 2, col + 2] = CountMessages(runs[row], ChartedGroups[col], includeSuppressed);
            }

            dynamic chart = sheet.Shapes.AddChart().Chart;
            chart.ChartType = xlLine;
            chart.SetSourceData(sheet.Range[sheet.Cells[1, 1], sheet.Cells[runs.Count + 1, ChartedGroups.Length + 1]]);
            excel.Visible = true;
            return true;
        }

        private static int CountMessages(AnalysisRunStatistics run, AnalyzerType group, bool includeSuppressed)
        {
            AnalyzerTypeStatistics groupStats;
            if (!run.Groups.TryGetValue(group, out groupStats))
                return 0;
            return groupStats.Codes.Values.SelectMany(code => code.Levels.Values)
                .Sum(level => level.MessagesCount + (includeSuppressed ? level.SuppressedMessagesCount : 0));
        }

        public void Dispose()
        {
            if (_excel != null && Marshal.IsComObject(_excel))
                Marshal.ReleaseComObject(_excel);
            _excel = null;
        }
    }
}
