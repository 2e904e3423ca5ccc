// Stands in for Visual Studio: its Tools > Options dialog, showing the option pages the package registers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>
    /// The pages of the package's ProvideOptionPage registrations, listed by their category and page names; a page's
    /// window is asked from the package (IVsPackage.GetPropertyPage) and shown beside the list. OK applies every page
    /// shown, as Visual Studio's property sheet does.
    /// </summary>
    public class OptionsDialog : Form
    {
        private readonly ListBox pages = new ListBox { Dock = DockStyle.Left, Width = 260, IntegralHeight = false };
        private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill };
        private readonly List<Type> registrations = new List<Type>();
        private readonly Dictionary<Guid, Control> shown = new Dictionary<Guid, Control>();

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

        private void ShowPage(Type pageType)
        {
            Guid page = pageType.GUID;
            Control window;
            if (!shown.TryGetValue(page, out window))
            {
                VSPROPSHEETPAGE[] sheet = new VSPROPSHEETPAGE[1];
                ((IVsPackage)Program.Package).GetPropertyPage(ref page, sheet);
                shown[page] = window = Control.FromHandle(sheet[0].hwndDlg);
                window.Dock = DockStyle.Fill;
            }
            pagePanel.Controls.Clear();
            pagePanel.Controls.Add(window);
        }
    }
}
