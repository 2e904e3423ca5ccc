/*
 * Abstract base for pages that switch single diagnostics on and off through a WPF control created
 * once per page; the disabled codes are kept in the shared settings.
 */
using System;
using System.Windows;
using BelraVex.ObmeRix.UI.OptionsPages;

namespace BelraVex.ObmeRix
{
  public abstract class OptionsPageDetectableErrors : WPFHostOptionsPage
  {
    private UIElement _wpfControl;

    protected override UIElement WPFControl
    {
      get
      {
        if (_wpfControl == null)
        {
          _wpfControl = new DetectableErrorsControl(this);
        }
        return _wpfControl;
      }
    }

    public void ChangeInErrors(string code, bool enable)
    {
      // The settings field is passed by ref so the helper can replace it.
      Common.ModifyDetactableErrors(ref SettingsManager.Instance.Settings.DisableDetectableErrors, code, enable);
    }

    protected bool CodeIsEnabled(string code)
    {
      // A code counts as enabled unless its upper-cased form followed by a space occurs in
      // DisableDetectableErrors; "v501" is looked up as "V501 ".
      return !SettingsManager.Instance.Settings.DisableDetectableErrors.Contains(code.ToUpper() + " ");
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
    }

  } // class OptionsPageDetectableErrors
} // namespace BelraVex.ObmeRix
