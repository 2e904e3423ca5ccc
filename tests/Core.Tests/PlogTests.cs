using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Plog;
using Xunit;

namespace Core.Tests
{
    /// <summary>A .plog written by PlogController and read back.</summary>
    public class PlogTests
    {
        private static ErrorInfo Message(int line, uint level, bool retired = false)
        {
            return new ErrorInfo
            {
                ErrorCode = "V501", Message = "message " + line, FileName = "/src/a.cpp", LineNumber = line,
                Level = level, AnalyzerType = AnalyzerType.General, IsRetired = retired, ProjectNames = new List<string> { "P" },
            };
        }

        private static PlogController Controller(params ErrorInfo[] messages)
        {
            var controller = new PlogController();
            ErrorInfo incorrect;
            controller.AppendMessages(messages, out incorrect);
            Assert.Null(incorrect);
            controller.FillMetadataTable("/src/s.sln", "VS2012");
            return controller;
        }

        private static List<ErrorInfo> ReadBack(string file)
        {
            using (var reader = new PlogController())
            {
                // As the error list does: unbound before the tables are filled.
                reader.ResetTableBinding();
                string error, solution;
                Assert.True(reader.ReadPlog(file, out error, out solution), error);
                Assert.Equal("/src/s.sln", solution);
                return reader.GetMessages(false);
            }
        }

        [Fact]
        public void FullPlogIsReadBackWithItsMessages()
        {
            using (var dir = new TempDir())
            using (var controller = Controller(Message(1, 1), Message(2, 2)))
            {
                controller.WritePlog(dir.File("full.plog"), WriteMode.Full, "/src/s.sln", "VS2012");

                var read = ReadBack(dir.File("full.plog"));
                Assert.Equal(new[] { 1, 2 }, read.Select(m => m.LineNumber).OrderBy(l => l));
                Assert.Equal(new[] { "P" }, read[0].ProjectNames);
            }
        }

        [Fact]
        public void FilteredPlogHoldsOnlyTheRowsOfTheView()
        {
            using (var dir = new TempDir())
            using (var controller = Controller(Message(1, 1), Message(2, 2)))
            {
                controller.GenerateBindedTable(string.Empty);
                Assert.True(controller.SetBindedTableFilter("Level = 2"));
                controller.WritePlog(dir.File("filtered.plog"), WriteMode.Filtered, "/src/s.sln", "VS2012");

                Assert.Equal(new[] { 2 }, ReadBack(dir.File("filtered.plog")).Select(m => m.LineNumber));
            }
        }

        [Fact]
        public void FullWithRetiredSavesSuppressedMessagesToo()
        {
            using (var dir = new TempDir())
            using (var controller = Controller(Message(1, 1), Message(2, 1, retired: true)))
            {
                Assert.Equal(1, controller.GetMessages(false).Count);

                controller.ResetTableBinding();
                controller.WritePlog(dir.File("retired.plog"), WriteMode.FullWithRetired, "/src/s.sln", "VS2012");
                Assert.Equal(2, ReadBack(dir.File("retired.plog")).Count);

                controller.WritePlog(dir.File("noretired.plog"), WriteMode.Full, "/src/s.sln", "VS2012");
                Assert.Single(ReadBack(dir.File("noretired.plog")));
            }
        }

        [Theory]
        [InlineData("0")]
        [InlineData("4")]
        public void PlogOfUnknownVersionIsRefused(string version)
        {
            using (var dir = new TempDir())
            using (var controller = Controller(Message(1, 1)))
            {
                string file = dir.File("v.plog");
                controller.WritePlog(file, WriteMode.Full, "/src/s.sln", "VS2012");
                var xml = new XmlDocument();
                xml.Load(file);
                xml.SelectSingleNode("//PlogVersion").InnerText = version;
                xml.Save(file);

                using (var reader = new PlogController())
                {
                    reader.ResetTableBinding();
                    string error, solution;
                    Assert.False(reader.ReadPlog(file, out error, out solution));
                    Assert.Equal(Resources.ObsoleteLog, error);
                }
            }
        }
    }
}
