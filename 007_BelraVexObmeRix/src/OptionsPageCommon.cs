/*
 * Property-grid page for general analyzer settings; every property reads and writes the shared
 * settings directly, and only ThreadCount adds rules of its own.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using BelraVex.ObmeRix.UI.OptionsPages;
using BelraVex.ObmeRix;

namespace BelraVex.ObmeRix
{
  [Guid("00EC0C87-B36C-479b-8479-7D570CCAE645")]
  public class OptionsPageCommon : PropertyGridOptionsPage
  {
    protected override string GetPageName()
    {
      return "Common Analyzer Settings";
    }

    [Description("C/C++ only. EVBENOR-Studio will only analyze files which had been modified durring this time interval")]
    public FileModifIntervals CheckOnlyFilesModified
    {
      get { return SettingsManager.Instance.Settings.ModifInterval; }

      set
      {
        SettingsManager.Instance.Settings.ModifInterval = value;
      }
    }

    [Description("EVBENOR-Studio can check for new releases on www.vendor.example site.")]
    public bool CheckForNewVersions {
      get { return SettingsManager.Instance.Settings.CheckForNewVersions; }
      set { SettingsManager.Instance.Settings.CheckForNewVersions = value; }
    }

    [Description("Enter the number of threads to be used for analysis. Number of processor cores is recommended by default.")]
    public int ThreadCount
    {
      get
      {
        // A stored count of zero or less is replaced with the processor count, at least 1, and
        // written back, so merely reading the property can change the settings.
        if (SettingsManager.Instance.Settings.ThreadCount <= 0)
        {
          SettingsManager.Instance.Settings.ThreadCount = Math.Max(1, Environment.ProcessorCount);
        }
        return SettingsManager.Instance.Settings.ThreadCount;
      }

      set
      {
        // Counts above the processor count only warn and are still stored; for example, 16 on an
        // 8-core machine shows the warning with 8 and keeps 16.
        if (value > Environment.ProcessorCount)
        {
          string str = string.Format(Resources.MaxThread, Environment.ProcessorCount);
          Utility.WarningMessage(str);
          SettingsManager.Instance.Settings.ThreadCount = value;
        }
        else
        {
          // Zero or negative input falls back to the processor count, so -3 on an 8-core machine
          // stores 8.
          if (value <= 0)
          {
            SettingsManager.Instance.Settings.ThreadCount = Math.Max(1, Environment.ProcessorCount);
            return;
          }
          SettingsManager.Instance.Settings.ThreadCount = value;
        }
      }
    }
    
    //Should use a Intermediate files
    [Description("C/C++ only. If you set this option to false then the analyzer will generate command files for running the analysis from outside IDE through the command line.")]
    public bool RemoveIntermediateFiles
    {
      get { return SettingsManager.Instance.Settings.RemoveIntermediateFiles; }
      set { SettingsManager.Instance.Settings.RemoveIntermediateFiles = value; }
    }
    
  } // OptionsPageCommon
} // BelraVex.ObmeRix
