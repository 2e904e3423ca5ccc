/*
 * Relays focus changes to callbacks that a caller assigns, and passes on only real transitions:
 * got-focus fires only from the unfocused state and kill-focus only from the focused state.
 * SetMouseSelect marks the next focus as coming from the mouse, so it must be called before
 * SendGotFocuse for GotFocuse to receive true.
 */
using System.Windows.Forms;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    public class CallbacksReceiveEvents
    {
        public delegate bool OnGotFocuse(bool afterMouseDown);
        public delegate bool OnGotKillFocus();
        public delegate bool OnKeyTab();

        private bool IsFocuse { get; set; }
        private bool IsMouseSelect { get; set; }
        public Form ParentForm { get; set; }

        public CallbacksReceiveEvents()
        {
            IsMouseSelect = false;
            IsFocuse = false;
        }
        /// <summary>
        /// Returns false when focus is already held or no callback is set; otherwise it returns the
        /// callback's result.
        /// </summary>
        public bool SendGotFocuse()
        {
            if (IsFocuse == false)
            {
                IsFocuse = true;
                if (GotFocuse != null)
                    return GotFocuse(IsMouseSelect);
            }
            return false;
        }

        public bool SendKillFocuse()
        {
            if (IsFocuse == true)
            {
                IsFocuse = false;
                // Clearing the mouse flag means the next focus counts as non-mouse unless
                // SetMouseSelect is called again.
                IsMouseSelect = false;
                if (KillFocuse != null)
                    return KillFocuse();
            }
            return false;
        }

        public OnGotFocuse GotFocuse { get; set; }
        public OnGotKillFocus KillFocuse { get; set; }
        public OnKeyTab KeyTab { get; set; }

        public void SetMouseSelect()
        {
            IsMouseSelect = true;
        }
    }
}
