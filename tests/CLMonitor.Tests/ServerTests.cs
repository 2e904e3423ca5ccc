using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CLMonitoring;
using BelraVex.ObmeRix.CLMonitoring.Server;
using Xunit;

namespace CLMonitor.Tests
{
    public class ServerTests
    {
        private class RecordingCallback : ICLMonitoringContractCallback
        {
            public readonly List<(int Count, bool HasHeaders, bool IsLast)> Packets = new List<(int, bool, bool)>();

            public void MonitoringComplete(List<PreprocessedFileInfo> preprocessingList, Dictionary<string, List<string>> PrecompiledHeaderIncludes, bool IsLastCallBack)
            {
                Packets.Add((preprocessingList.Count, PrecompiledHeaderIncludes != null, IsLastCallBack));
            }
        }

        /// <summary>
        /// The server sends the captured runs to the client in packets of 1000; the precompiled
        /// header folders and the last-packet mark go with the last one only.
        /// </summary>
        [Theory]
        [InlineData(2500, new[] { 1000, 1000, 500 })]
        [InlineData(2000, new[] { 1000, 1000 })]
        [InlineData(0, new[] { 0 })]
        public void MonitoringCompleted_SendsPacketsOf1000_HeadersWithTheLast(int runs, int[] packets)
        {
            var client = new RecordingCallback();
            CLMonitoringServer.callback = client;
            var list = Enumerable.Range(0, runs).Select(_ => new PreprocessedFileInfo()).ToList();

            typeof(CLMonitoringServer).GetMethod("CompilerMonitor_MonitoringCompleted", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { null, new MonitoringCompletedEventArgs(list, new Dictionary<string, List<string>>()) });

            Assert.Equal(packets, client.Packets.Select(p => p.Count));
            var lastOnly = packets.Select((_, index) => index == packets.Length - 1);
            Assert.Equal(lastOnly, client.Packets.Select(p => p.IsLast));
            Assert.Equal(lastOnly, client.Packets.Select(p => p.HasHeaders));
        }
    }
}
