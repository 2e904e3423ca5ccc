/*
 * Lets WPF user controls on options pages cooperate with the hosting Win32 dialog. Initialization
 * adds a message hook to the control's HwndSource and can register a callback set keyed by that
 * window handle in a static dictionary. The hook routes focus-in, focus-out and Tab dialog-code
 * messages to those callbacks. It answers every other WM_GETDLGCODE so the control keeps arrows,
 * characters and Enter. A shared mouse-down handler flags the registered callbacks, and a
 * reflection helper reads property attributes for description panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
  class Helper
  {
    #region Native methods
    const uint DLGC_WANTARROWS = 0x0001; /* Control wants arrow keys         */
    const uint DLGC_WANTTAB    = 0x0002; /* Control wants tab keys           */
    const uint DLGC_WANTALLKEYS = 0x0004; /* Control wants all keys           */
    const uint DLGC_HASSETSEL  = 0x0008; /* Understands EM_SETSEL message    */
    const uint DLGC_WANTCHARS  = 0x0080; /* Want WM_CHAR messages            */
    const uint WM_GETDLGCODE   = 0x0087;
    const uint DLGC_DEFPUSHBUTTON = 0x0010; /* Default pushbutton               */
    const uint WM_SETFOCUS = 0x0007;
    const uint WM_KILLFOCUS = 0x8;
    const int WM_KEYDOWN = 0x0001;
    const int WM_KEYUP = 0x0101;
    static IntPtr VK_RETURN = new IntPtr(0x0D);
    static IntPtr VK_TAB = new IntPtr(0x09);
    #endregion Native methods

    /// <summary>
    /// Keyed by the HwndSource handle; registering the same handle again replaces its callbacks.
    /// </summary>
    static Dictionary<IntPtr, CallbacksReceiveEvents> CallbackReceiveEventsToHandle { get; set; }
    static Helper()
    {
      CallbackReceiveEventsToHandle = new Dictionary<IntPtr, CallbacksReceiveEvents>();
    }
    /// <summary>
    /// Call this only after the control is in a presented visual tree, for example in Loaded.
    /// Before that, FromVisual yields no HwndSource and the call does nothing.
    /// </summary>
    public static void InitializeUserControlForOptionsWindowsVisualStudio(System.Windows.Controls.UserControl currentUserControl, CallbacksReceiveEvents callbacksReceiveEvents = null)
    {
      HwndSource currentUserControlSource = System.Windows.PresentationSource.FromVisual(currentUserControl) as HwndSource;

      if (currentUserControlSource != null)
      {
        if (callbacksReceiveEvents != null)
        {
          // Assumes the control's window is hosted by a Windows Forms ElementHost. Its top-level
          // form is stored on the callbacks.
          System.Windows.Forms.Integration.ElementHost elementHost = (System.Windows.Forms.Control.FromChildHandle(currentUserControlSource.Handle)) as System.Windows.Forms.Integration.ElementHost;
          callbacksReceiveEvents.ParentForm = elementHost.TopLevelControl as System.Windows.Forms.Form;
          CallbackReceiveEventsToHandle[currentUserControlSource.Handle] = callbacksReceiveEvents;
        }

        // Removing first keeps only one hook when initialization repeats. Delegates over the same
        // static method compare equal, so the removal matches the earlier addition.
        currentUserControlSource.RemoveHook(new HwndSourceHook(ChildHwndSourceHook));
        currentUserControlSource.AddHook(new HwndSourceHook(ChildHwndSourceHook));
      }
    }

    /// <summary>
    /// Checks run in order, and the first branch that returns decides the result. The return value
    /// matters only when handled is set to true.
    /// </summary>
    static IntPtr ChildHwndSourceHook(IntPtr hwnd,
                                      int msg,
                                      IntPtr wParam,
                                      IntPtr lParam,
                                      ref bool handled)
    {
      // For WM_SETFOCUS, wParam is the window losing focus. This branch therefore fires only when
      // focus moves in from the parent window. If the send reports true, the GotFocuse delegate is
      // cleared.
      if (msg == WM_SETFOCUS && wParam == NativeMethods.GetParent(hwnd) && CallbackReceiveEventsToHandle.ContainsKey(hwnd))
      {
        CallbacksReceiveEvents callbacksReceiveEvents = CallbackReceiveEventsToHandle[hwnd];
        if (callbacksReceiveEvents.SendGotFocuse() == true)
        {
          callbacksReceiveEvents.GotFocuse = null;
        }
      }
      // Fires on every focus loss of a registered handle. The KillFocuse delegate is cleared when
      // the send reports true.
      if (msg == WM_KILLFOCUS && CallbackReceiveEventsToHandle.ContainsKey(hwnd))
      {
        CallbacksReceiveEvents callbacksReceiveEvents = CallbackReceiveEventsToHandle[hwnd];
        if (callbacksReceiveEvents.SendKillFocuse() == true)
        {
          callbacksReceiveEvents.KillFocuse = null;
        }
      }
      // For WM_GETDLGCODE, wParam carries the pending key. If KeyTab returns true, the control
      // claims Tab through DLGC_WANTTAB. If it returns false, the hook returns zero with handled
      // false, so default handling runs and the dialog can move focus out.
      if (msg == WM_GETDLGCODE && wParam == VK_TAB && CallbackReceiveEventsToHandle.ContainsKey(hwnd))
      {
        CallbacksReceiveEvents callbacksReceiveEvents = CallbackReceiveEventsToHandle[hwnd];
        if (callbacksReceiveEvents.KeyTab != null)
        {
          handled = callbacksReceiveEvents.KeyTab();
          if (handled == true)
          {
            return new IntPtr(DLGC_WANTARROWS | DLGC_WANTTAB | DLGC_HASSETSEL | DLGC_DEFPUSHBUTTON | DLGC_WANTCHARS);
          }
          else
          {
            return IntPtr.Zero;
          }
        }
      }
      // Every other dialog-code query is answered here. Only Enter adds DLGC_WANTALLKEYS, so the
      // dialog does not consume Enter. Tab is left out, so dialog navigation takes it when no
      // KeyTab callback applies.
      if (msg == WM_GETDLGCODE)
      {
        handled = true;
        if (wParam == VK_RETURN)
        {
          return new IntPtr(DLGC_WANTARROWS | DLGC_WANTALLKEYS | DLGC_HASSETSEL | DLGC_DEFPUSHBUTTON | DLGC_WANTCHARS);
        }
        else
        {
          return new IntPtr(DLGC_WANTARROWS | DLGC_HASSETSEL | DLGC_DEFPUSHBUTTON | DLGC_WANTCHARS);
        }
      }

      return IntPtr.Zero;
    }

    public static TAttribute GetAttribute<TAttribute>(PropertyInfo activeProperty) where TAttribute : Attribute
    {
      // Looks only at attributes declared directly on the property, because inherit is false. It
      // returns the first match, or null when none exists.
      object[] descriptions = activeProperty.GetCustomAttributes(typeof(TAttribute), false);
      if (descriptions != null && descriptions.Length > 0)
      {
        return (TAttribute)descriptions.First();
      }
      return null;
    }

    public static void currentUserControl_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // Assumes sender is a Visual shown in an HwndSource. Only handles registered through
      // initialization are flagged.
      HwndSource UsercontrolSource = System.Windows.PresentationSource.FromVisual(sender as System.Windows.Media.Visual) as HwndSource;
      if (CallbackReceiveEventsToHandle.ContainsKey(UsercontrolSource.Handle))
      {
        CallbacksReceiveEvents callbacksReceiveEvents = CallbackReceiveEventsToHandle[UsercontrolSource.Handle];
        callbacksReceiveEvents.SetMouseSelect();
      }
    }

    public static void currentUserControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
    }
  }
}
