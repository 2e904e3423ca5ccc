/*
 * Lets a WPF user control hosted in an options page take part in the keyboard and focus handling
 * of the surrounding Win32 dialog. InitializeUserControlForOptionsWindowsVisualStudio attaches a
 * message hook to the control's HwndSource. When it is given a CallbacksReceiveEvents object, it
 * also files that object in a static table keyed by window handle, and both the hook and the mouse
 * handler look callbacks up there. The control must already be shown so that it has a
 * PresentationSource. A table entry lives until its HwndSource is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    class Helper
    {
        const UInt32 DLGC_WANTARROWS    = 0x0001;      /* Control wants arrow keys         */
        const UInt32 DLGC_WANTTAB       = 0x0002;      /* Control wants tab keys           */
        const UInt32 DLGC_WANTALLKEYS   = 0x0004;      /* Control wants all keys           */
        const UInt32 DLGC_HASSETSEL     = 0x0008;      /* Understands EM_SETSEL message    */
        const UInt32 DLGC_WANTCHARS     = 0x0080;      /* Want WM_CHAR messages            */
        const UInt32 WM_GETDLGCODE      = 0x0087;
        const UInt32 DLGC_DEFPUSHBUTTON = 0x0010;      /* Default pushbutton               */
        static IntPtr VK_RETURN         = new IntPtr(0x0D);
        static IntPtr VK_TAB            = new IntPtr(0x09);
        const uint WM_SETFOCUS  = 0x0007;
        const uint WM_KILLFOCUS = 0x0008;
        const int WM_KEYDOWN    = 0x0001;
        const int WM_KEYUP      = 0x0101;

        /// <summary>
        /// Shared by every registered control. Entries are added by the initializer and removed
        /// when the owning HwndSource is disposed.
        /// </summary>
        private static Dictionary<IntPtr, CallbacksReceiveEvents> CallbackReceiveEventsToHandle
        {
            get;
            set;
        }

        static Helper()
        {
            CallbackReceiveEventsToHandle = new Dictionary<IntPtr, CallbacksReceiveEvents>();
        }

        /// <summary>
        /// Registers the control's window handle; calling again for the same HwndSource replaces its
        /// callbacks and keeps a single hook.
        /// </summary>
        public static void InitializeUserControlForOptionsWindowsVisualStudio(UserControl currentUserControl, CallbacksReceiveEvents callbacksReceiveEvents = null)
        {
            HwndSource hwndSourceUserControl = PresentationSource.FromVisual(currentUserControl) as HwndSource;
            if (hwndSourceUserControl != null)
            {
                if ( callbacksReceiveEvents != null )
                {
                    // Get a reference to the Visual Studio options page Form
                    System.Windows.Forms.Integration.ElementHost eh = System.Windows.Forms.Control.FromChildHandle(hwndSourceUserControl.Handle)
                                as System.Windows.Forms.Integration.ElementHost;
                    // The callbacks get the top-level Windows Forms form that hosts the
                    // ElementHost wrapping this control.
                    callbacksReceiveEvents.ParentForm = eh.TopLevelControl as System.Windows.Forms.Form;
                    CallbackReceiveEventsToHandle[hwndSourceUserControl.Handle] = callbacksReceiveEvents;
                    IntPtr registeredHandle = hwndSourceUserControl.Handle;
                    hwndSourceUserControl.Disposed += (s, e) => CallbackReceiveEventsToHandle.Remove(registeredHandle);
                }
                hwndSourceUserControl.RemoveHook(new HwndSourceHook(ChildHwndSourceHook));
                hwndSourceUserControl.AddHook(new HwndSourceHook(ChildHwndSourceHook));
            }
        }

        /// <summary>
        /// Runs for every message of a hooked HwndSource. For WM_SETFOCUS, whose wParam is the
        /// window losing focus, the callback fires only when that window is the one
        /// NativeMethods.GetParent returns for hwnd. A true result from SendGotFocuse or
        /// SendKillFocuse clears that callback, so it is not sent again.
        /// </summary>
        private static IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Handle messages...
            if (msg == WM_SETFOCUS && wParam == NativeMethods.GetParent(hwnd) &&
                    CallbackReceiveEventsToHandle.ContainsKey(hwnd))
            {
                var currentCallback = CallbackReceiveEventsToHandle[hwnd];
                if ( currentCallback.SendGotFocuse() )
                    currentCallback.GotFocuse = null;
            }

            if (msg == WM_KILLFOCUS && CallbackReceiveEventsToHandle.ContainsKey(hwnd))
            {
                var currentCallback = CallbackReceiveEventsToHandle[hwnd];
                if ( currentCallback.SendKillFocuse() )
                    currentCallback.KillFocuse = null;
            }

            // For Tab, the control's KeyTab callback decides. True marks the message handled and
            // adds DLGC_WANTTAB, so the control keeps the key. False returns zero unhandled, so
            // the dialog moves focus. A handle without KeyTab falls through to the general case
            // below.
            if ( msg == WM_GETDLGCODE && wParam == VK_TAB && CallbackReceiveEventsToHandle.ContainsKey(hwnd) )
            {
                var currentCallback = CallbackReceiveEventsToHandle[hwnd];
                if ( currentCallback.KeyTab != null )
                {
                    handled = currentCallback.KeyTab();
                    return handled ? new IntPtr((int)(DLGC_WANTCHARS | DLGC_DEFPUSHBUTTON | DLGC_HASSETSEL | DLGC_WANTARROWS | DLGC_WANTTAB)) : IntPtr.Zero;
                }
            }

            // Every other WM_GETDLGCODE is answered here with characters and arrow keys but
            // without DLGC_WANTTAB. Return also gets DLGC_WANTALLKEYS, so Enter reaches the
            // control.
            if (msg == WM_GETDLGCODE)
            {
                handled = true;
                return wParam == VK_RETURN
                    ? new IntPtr((int)(DLGC_WANTCHARS | DLGC_DEFPUSHBUTTON | DLGC_HASSETSEL | DLGC_WANTARROWS | DLGC_WANTALLKEYS))
                    : new IntPtr((int)(DLGC_WANTCHARS | DLGC_DEFPUSHBUTTON | DLGC_HASSETSEL | DLGC_WANTARROWS));
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Returns the first TAttribute declared directly on the property, searching no inherited
        /// attributes, or null when there is none.
        /// </summary>
        public static TAttribute GetAttribute<TAttribute>(PropertyInfo activeProperty) where TAttribute : Attribute
        {
            var attribute = activeProperty.GetCustomAttributes(typeof(TAttribute), false);
            if (attribute != null && attribute.Length != 0)
                return (TAttribute)attribute.First();

            return default(TAttribute);
        }

        /// <summary>
        /// Calls SetMouseSelect on the callbacks registered for the sender's window handle. Senders
        /// without an entry are ignored.
        /// </summary>
        public static void currentUserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var hwndSourceCurrentControl = PresentationSource.FromVisual(sender as Visual) as HwndSource;
            if ( CallbackReceiveEventsToHandle.ContainsKey(hwndSourceCurrentControl.Handle) )
            {
                CallbackReceiveEventsToHandle[hwndSourceCurrentControl.Handle].SetMouseSelect();
            }
        }

        public static void currentUserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
