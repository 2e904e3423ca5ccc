/*
 * The Standalone's options: the same pages the Visual Studio extension shows under Tools > Options,
 * listed on the left. A property-grid page is shown in a PropertyGrid over the page object, as
 * Visual Studio shows it; a WPF page is hosted in an ElementHost. Every page reads and writes
 * SettingsManager's settings directly, so OK saves the settings and refreshes the error list, and
 * Cancel reloads the saved settings, dropping the edits.
 * The pages are Visual Studio DialogPages, whose constructor needs the running Visual Studio shell
 * (ThreadHelper and assemblies that only Visual Studio installs); the Standalone uses them only as
 * holders of those properties, so they are made without running that constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using BelraVex.ObmeRix.UI.OptionsPages;

namespace BelraVex.ObmeRix.Standalone
{
    public class OptionsDialog : Form
    {
        const string DontCheckFiles = "Don't Check Files";

        readonly ListBox pageList = new ListBox();
        readonly Panel pageHost = new Panel();
        readonly Dictionary<string, Type> pageTypes = new Dictionary<string, Type>
        {
            { "Common Analyzer Settings", typeof(OptionsPageCommon) },
            { "Specific Analyzer Settings", typeof(OptionsPageSpecific) },
            { "Detectable Errors (C++)", typeof(OptionsPageDetectableErrorsCpp) },
            { "Detectable Errors (C#)", typeof(OptionsPageDetectableErrorsCs) },
            { DontCheckFiles, typeof(OptionsPageDontCheckFiles) },
            { "Keyword Message Filtering", typeof(OptionsPageMessageSuppression) }
        };

        public OptionsDialog()
        {
            Text = "Options";
            ClientSize = new Size(760, 520);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;

            pageList.Dock = DockStyle.Left;
            pageList.Width = 200;
            pageList.IntegralHeight = false;
            foreach (string title in pageTypes.Keys)
                pageList.Items.Add(title);
            pageList.SelectedIndexChanged += (sender, e) => ShowPage((string)pageList.SelectedItem);
            pageHost.Dock = DockStyle.Fill;
            pageHost.Padding = new Padding(6, 0, 0, 0);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(pageHost);
            Controls.Add(pageList);
            Controls.Add(buttons);
        }

        /// <summary>The next ShowDialog opens on the page of files not to check.</summary>
        public void ShowDontCheckFilesPage()
        {
            pageList.SelectedItem = DontCheckFiles;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (pageList.SelectedIndex < 0)
                pageList.SelectedIndex = 0;
            else
                ShowPage((string)pageList.SelectedItem);
        }

        void ShowPage(string title)
        {
            try
            {
                object page = FormatterServices.GetUninitializedObject(pageTypes[title]);
                Control view = page is PropertyGridOptionsPage
                    ? new PropertyGrid { SelectedObject = page, ToolbarVisible = false }
                    : HostWpfPage(page);
                view.Dock = DockStyle.Fill;
                pageHost.Controls.Clear();
                pageHost.Controls.Add(view);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
                // A page that cannot show (a WPF page under Mono) is not the one to open on next time.
                pageList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Kept apart so that the WPF types load only when a WPF page is opened (Mono has no WPF).
        /// </summary>
        static Control HostWpfPage(object page)
        {
            var wpfPage = (WPFHostOptionsPage)page;
            var host = new System.Windows.Forms.Integration.ElementHost { Child = wpfPage.HostedControl };
            wpfPage.Open();
            return host;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            pageHost.Controls.Clear();
            if (DialogResult == DialogResult.OK)
            {
                SettingsManager.Instance.Save(string.Empty);
                if (DynamicErrorListControl.Instance != null)
                    DynamicErrorListControl.Instance.RefreshErrorList();
            }
            else
            {
                SettingsManager.Instance.Load(string.Empty);
            }
        }
    }
}
