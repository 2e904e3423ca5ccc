/*
 * Backs the keyword message filtering page, whose WPF control is created once and edits the
 * Filters property; assigned filter lists are stored in the shared settings without null or empty
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.ComponentModel;
using BelraVex.ObmeRix.UI.OptionsPages;
using BelraVex.ObmeRix.UI.OptionsPages.KeywordMessageFiltering;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
  [Guid("3EF67034-F4B4-4cd5-AC1E-20AE4DF4523D")]
  public class OptionsPageMessageSuppression : WPFHostOptionsPage
  {
    private UIElement _wpfControl;
    protected override UIElement WPFControl
    {
      get
      {
        if (_wpfControl == null)
        {
          _wpfControl = new KeywordMessageFilteringControl(this);
        }
        return _wpfControl;
      }
    }

    [DefaultValueAttribute("")]
    [Description("When it's necessary to hide from analyzer's report some of the errors containing particular words or phrases, add these words to keyword message filter.")]
    public string[] Filters
    {
      get { return SettingsManager.Instance.Settings.Filters; }

      set
      {
        // A null array makes value.Length throw; the catch shows the message and the stored
        // filters stay as they were, as they also do on any other failure, since the assignment
        // comes last.
        try
        {
          List<string> temp = new List<string>();
          for (int i = 0; i < value.Length; i++)
          {
            string filter = value[i];
            // Only null or empty strings are skipped; whitespace-only keywords are kept.
            if (String.IsNullOrEmpty(filter))
              continue;


            temp.Add(filter);
          }

          SettingsManager.Instance.Settings.Filters = temp.ToArray();
        }
        catch (Exception e)
        {
          Utility.ErrorMessage(e.Message, EnvironmentUtils.GetAppName());
        }
      }
    }

    protected override string GetPageName()
    {
      return "Keyword Message Filtering";
    }

  } // class OptionsPageMessageSuppression
} // namespace BelraVex.ObmeRix
