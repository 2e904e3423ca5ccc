/*
 * Holds the tooltip and context menu that Notify uses while its analysis animation runs: each
 * timer tick copies Tooltip onto the tray icon, BeginAnimation attaches ContextMenuStrip and
 * EndAnimation detaches it, and Notify's Dispose disposes the menu.
 */
using System.Windows.Forms;

namespace BelraVex.ObmeRix.UI.Notification
{
    public class NotifySettings
    {
        /// <summary>
        /// Tooltip for pseudo-hidden state.
        /// </summary>
        private string tooltip;
        public string Tooltip
        {
            get
            {
                return tooltip;
            }
            set
            {
                tooltip = value;
            }
        }

        /// <summary>
        /// ContextMenuStrip for pseudo-hidden state.
        /// </summary>
        private ContextMenuStrip contextMenuStrip;
        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return contextMenuStrip;
            }
            set
            {
                contextMenuStrip = value;
            }
        }
    }
}
