// Stands in for Visual Studio: its Tools > Options dialog, showing the option pages the package registers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>
    /// The pages of the package's ProvideOptionPage registrations, listed by their category and page names; a page's
    /// window is shown beside the list. OK applies every page opened, as Visual Studio's property sheet does.
    /// </summary>
    public class OptionsDialog : Form
    {
        private readonly ListBox pages = new ListBox { Dock = DockStyle.Left, Width = 260, IntegralHeight = false };
        private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill };
        private readonly List<Type> registrations = new List<Type>();
        private readonly Dictionary<Type, Control> shown = new Dictionary<Type, Control>();
        private readonly List<DialogPage> opened = new List<DialogPage>();

        /// <summary>Opens at the page whose GUID is given (Tools.Options' argument), or at the first page.</summary>
        public OptionsDialog(string pageGuid)
        {
            Text = "Options";
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            ok.Location = new Point(buttons.Width - 170, 8);
            cancel.Location = new Point(buttons.Width - 85, 8);
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(pagePanel);
            Controls.Add(pages);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            // ProvideOptionPage(page type, category name, page name, category resource id, page name resource id, ...)
            foreach (CustomAttributeData registration in CustomAttributeData.GetCustomAttributes(Program.Package.GetType()))
                if (registration.AttributeType == typeof(ProvideOptionPageAttribute))
                {
                    IList<CustomAttributeTypedArgument> arguments = registration.ConstructorArguments;
                    registrations.Add((Type)arguments[0].Value);
                    pages.Items.Add(Name((short)arguments[3].Value, (string)arguments[1].Value) + " > " + Name((short)arguments[4].Value, (string)arguments[2].Value));
                }
            pages.SelectedIndexChanged += (s, e) => ShowPage(registrations[pages.SelectedIndex]);
            Guid wanted;
            int index = Guid.TryParse(pageGuid, out wanted) ? registrations.FindIndex(r => r.GUID == wanted) : -1;
            Load += (s, e) => pages.SelectedIndex = Math.Max(0, index);
        }

        private static string Name(short resourceId, string name)
        {
            string text;
            Guid package = Program.Package.GetType().GUID;
            return new ResourceManager().LoadResourceString(ref package, 0, "@" + resourceId, out text) == 0 ? text : name;
        }

        /// <summary>
        /// The page's window. Visual Studio asks IVsPackage.GetPropertyPage; under Mono that fails for this package (it
        /// reads every option page registration, and the WPF pages' types can't load without WPF), and so does the
        /// package's GetDialogPage, since DialogPage's constructor needs Microsoft.Internal.VisualStudio.Interop, which
        /// only an installed Visual Studio has. So the host makes the page without its constructor (as the Standalone's
        /// options dialog does) and shows the page's default window, a property grid of its properties.
        /// </summary>
        private void ShowPage(Type pageType)
        {
            Control window;
            if (!shown.TryGetValue(pageType, out window))
            {
                try
                {
                    DialogPage page = (DialogPage)FormatterServices.GetUninitializedObject(pageType);
                    window = new PropertyGrid { SelectedObject = page };
                    opened.Add(page);
                }
                catch (Exception e)
                {
                    window = new Label { Text = (e.InnerException ?? e).Message };
                }
                window.Dock = DockStyle.Fill;
                shown[pageType] = window;
            }
            pagePanel.Controls.Clear();
            pagePanel.Controls.Add(window);
        }

        /// <summary>
        /// OK: each page opened is applied (DialogPage.OnApply, as the property sheet's PSN_APPLY does; DialogPage's own
        /// OnApply saves the page with SaveSettingsToStorage).
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult != DialogResult.OK)
                return;
            foreach (DialogPage page in opened)
            {
                object apply = Activator.CreateInstance(typeof(DialogPage).GetNestedType("PageApplyEventArgs", BindingFlags.NonPublic));
                typeof(DialogPage).GetMethod("OnApply", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new[] { apply });
            }
        }
    }
}
