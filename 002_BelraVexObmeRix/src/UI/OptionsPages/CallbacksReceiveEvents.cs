/*
 * Tracks focus state for a control hosted in an options window and forwards focus events to
 * optional delegate callbacks. SendGotFocuse and SendKillFocuse switch the IsFocuse flag, so each
 * fires its callback only once per focus change, and SetMouseSelect marks the next focus gain as
 * coming from a mouse press.
 */
using System.Windows.Forms;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    /// <summary>
    /// Able to return true if the event has been handled and processing is needed.
    /// </summary>
    public class CallbacksReceiveEvents
    {
        public delegate bool OnGotFocuse(bool afterMouseDown);
        public delegate bool OnGotKillFocus();
        public delegate bool OnKeyTab();

        private bool IsFocuse { get; set; }
        private bool IsMouseSelect { get; set; }

        /// <summary>
        /// This form belongs to Options Windows (VS).
        /// </summary>
        public Form ParentForm { get; set; }

        public CallbacksReceiveEvents() 
        {
            IsMouseSelect = false;
            IsFocuse = false;
        }

        /// <summary>
        /// A repeated call while focused returns false without invoking GotFocuse; the mouse flag
        /// is passed so the handler can tell a click from keyboard entry.
        /// </summary>
        public bool SendGotFocuse()
        {
            if (!this.IsFocuse)
            {
                this.IsFocuse = true;
                if (GotFocuse != null)
                    return GotFocuse(this.IsMouseSelect);
            }
            return false;
        }

        /// <summary>
        /// Losing focus also clears the mouse flag, so a later keyboard entry is not reported as a
        /// mouse selection.
        /// </summary>
        public bool SendKillFocuse()
        {
            if (this.IsFocuse)
            {
                this.IsFocuse = false;
                this.IsMouseSelect = false;
                if (KillFocuse != null)
                    return KillFocuse();
            }
            return false;
        }

        public OnGotFocuse GotFocuse { get; set; }
        public OnGotKillFocus KillFocuse { get; set; }
        public OnKeyTab KeyTab { get; set; }

        /// <summary>
        /// Must be called before SendGotFocuse for that focus gain to report afterMouseDown as
        /// true.
        /// </summary>
        public void SetMouseSelect() { this.IsMouseSelect = true; }
    }
}
