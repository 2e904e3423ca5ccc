using System;
using System.Drawing;
using System.Windows.Forms;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Standalone;

namespace BelraVex.ObmeRix.UI
{
    /// <summary>
    /// The start page of the Standalone: its name and version, and links to the main window's first
    /// steps (open a report, check preprocessed files, compiler monitoring, options).
    /// </summary>
    public class StartPage : UserControl
    {
        int nextTop = 80;

        public StartPage()
        {
            BackColor = SystemColors.Window;
            AutoScroll = true;
            Controls.Add(new Label
            {
                Text = EnvironmentUtils.GetAppName() + " Standalone",
                Font = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold),
                Location = new Point(24, 20),
                AutoSize = true
            });
            Controls.Add(new Label
            {
                Text = "Version " + ProcessingEngine.GetCurrentVersion(),
                Location = new Point(26, 52),
                AutoSize = true
            });
            AddLink("Open an analysis report (.plog)...", () => StandaloneTool.ParentMDIForm.OpenReport());
            AddLink("Check preprocessed C/C++ files in a folder...", () => StandaloneTool.ParentMDIForm.AnalyzeFilesInFolder());
            AddLink("Start compiler monitoring...", () => StandaloneTool.ParentMDIForm.StartMonitoring());
            AddLink("Options...", () => StandaloneTool.ParentMDIForm.ShowOptions());
        }

        void AddLink(string text, Action action)
        {
            var link = new LinkLabel { Text = text, Location = new Point(26, nextTop), AutoSize = true };
            link.LinkClicked += (sender, e) =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Utility.ProcessInternalError(ex);
                }
            };
            Controls.Add(link);
            nextTop += 26;
        }
    }
}
