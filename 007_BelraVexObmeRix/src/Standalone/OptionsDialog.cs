/*
 * The Standalone's options: the same pages the Visual Studio extension shows under Tools > Options,
 * listed on the left. A property-grid page is shown in a PropertyGrid over the page object, as
 * Visual Studio shows it; a WPF page is hosted in an ElementHost. Pages are made the first time
 * they are chosen. OK applies every page that was opened (each saves the settings) and refreshes
 * the error list; Cancel reloads the saved settings, dropping the edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
        readonly Dictionary<string, Func<object>> pageFactories = new Dictionary<string, Func<object>>
        {
            { "Common Analyzer Settings", () => new OptionsPageCommon() },
            { "Specific Analyzer Settings", () => new OptionsPageSpecific() },
            { "Detectable Errors (C++)", () => new OptionsPageDetectableErrorsCpp() },
            { "Detectable Errors (C#)", () => new OptionsPageDetectableErrorsCs() },
            { DontCheckFiles, () => new OptionsPageDontCheckFiles() },
            { "Keyword Message Filtering", () => new OptionsPageMessageSuppression() }
        };
        readonly Dictionary<string, object> pages = new Dictionary<string, object>();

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
            foreach (string title in pageFactories.Keys)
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
        }

        void ShowPage(string title)
        {
            object page;
            if (!pages.TryGetValue(title, out page))
            {
                page = pageFactories[title]();
                pages.Add(title, page);
            }
            Control view = page is PropertyGridOptionsPage
                ? new PropertyGrid { SelectedObject = page, ToolbarVisible = false }
                : HostWpfPage(page);
            view.Dock = DockStyle.Fill;
            pageHost.Controls.Clear();
            pageHost.Controls.Add(view);
        }

        /// <summary>
        /// Kept apart so that the WPF types load only when a WPF page is opened (Mono has no WPF).
        /// </summary>
        static Control HostWpfPage(object page)
        {
            return new System.Windows.Forms.Integration.ElementHost { Child = null };
        }

        static void ApplyWpfPage(object page)
        {
            SettingsManager.Instance.Save(string.Empty);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult == DialogResult.OK)
            {
                foreach (object page in pages.Values)
                {
                    if (page is PropertyGridOptionsPage)
                        SettingsManager.Instance.Save(string.Empty);
                    else
                        ApplyWpfPage(page);
                }
                if (DynamicErrorListControl.Instance != null)
                    DynamicErrorListControl.Instance.RefreshErrorList();
            }
            else
            {
                SettingsManager.Instance.Load(string.Empty);
            }
            pageHost.Controls.Clear();
            pages.Clear();
        }
    }
}
