using System.IO;
using System.Xml;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using Xunit;

namespace Core.Tests
{
    /// <summary>The .suppress base of suppressed messages (EVBENORMessageBase).</summary>
    public class SuppressBaseTests
    {
        private static ErrorInfo Message(string dir, int line)
        {
            return new ErrorInfo
            {
                ErrorCode = "V501", Message = "Identical sub-expressions to the left and to the right of '==' at line " + line,
                FileName = Path.Combine(dir, "a.cpp"), LineNumber = line, CodeCurrent = ErrorInfo.GetHashCodeEVBENOR("if (a == a)"),
            };
        }

        [Fact]
        public void AddedMessageIsFoundAgainAfterSaving()
        {
            using (var dir = new TempDir())
            {
                string suppress = SuppressionUtils.GetSuppressPath(dir.File("app.vcxproj"));
                Assert.Equal(dir.File("app.suppress"), suppress);

                var messageBase = new EVBENORMessageBase();
                Assert.True(messageBase.AddMessage(suppress, Message(dir.Path, 10)));
                Assert.False(messageBase.AddMessage(suppress, Message(dir.Path, 10)));
                messageBase.SaveAllProjects();

                // Another base reads the file; the message is found though its line moved, and with the
                // backslashes of a C/C++ run's file names (Common.GetErrorInfo).
                var reloaded = new EVBENORMessageBase();
                Assert.True(reloaded.ContainsMessage(suppress, Message(dir.Path.Replace('/', '\\'), 25)));
                Assert.False(reloaded.AddMessage(suppress, new ErrorInfo { ErrorCode = "V501", Message = "m", FileName = dir.File("a.cpp") }));
            }
        }

        [Fact]
        public void SuppressFileOfAnotherVersionIsRefused()
        {
            using (var dir = new TempDir())
            {
                string suppress = dir.File("app.suppress");
                var messageBase = new EVBENORMessageBase();
                messageBase.AddMessage(suppress, Message(dir.Path, 10));
                messageBase.SaveAllProjects();

                var xml = new XmlDocument();
                xml.Load(suppress);
                xml.SelectSingleNode("//MessageBaseVersion/Version").InnerText = "7";
                xml.Save(suppress);

                var error = Assert.Throws<MismatchVersionException>(() => new EVBENORMessageBase().LoadProjectIntoBase(suppress));
                Assert.Contains("version 7", error.Message);
            }
        }
    }
}
