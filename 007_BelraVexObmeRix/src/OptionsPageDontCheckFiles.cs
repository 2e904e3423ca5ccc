/*
 * Backs the options page that lists file-name masks and folder masks excluded from analysis,
 * hosting a WPF control that edits them through this page. Both mask properties read straight from
 * the shared settings. When assigned, they filter the incoming array before storing it, so
 * rejected entries never reach the settings. Each filtering pass shows a given kind of warning at
 * most once, however many entries trigger it. CheckFileMaskCorrectness repeats the same filtering
 * on the masks already stored and then saves the settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;
using System.ComponentModel;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.UI.OptionsPages;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
  [Guid("B462E735-D66F-4ab0-9BE6-68F066A7A3E7")]
  public class OptionsPageDontCheckFiles : WPFHostOptionsPage
  {
    private UIElement _wpfControl;

    /// <summary>
    /// Built on first access and then reused, so the page always hands out the same control
    /// instance; the control receives this page so it can reach its properties.
    /// </summary>
    protected override UIElement WPFControl
    {
      get
      {
        if (_wpfControl == null)
        {
          _wpfControl = new DontCheckFilesControl(this);
        }
        return _wpfControl;
      }
    }

    [DontCheckFilesOptions(false, DontCheckFilesOptionsAttribute.TypeData.FileName)]
    [DefaultValueAttribute("")]
    [Description("You may specify filemasks (for files) to exclude some files from analysis. The analyzer will not process files meeting the mask's criteria.")]
    public string[] FileNameMasks
    {
      get { return SettingsManager.Instance.Settings.FileMasks; }

      set
      {
        try
        {
          List<string> temp = new List<string>();
          bool directoryWarning = false;
          bool wildcardWarning = false;
          for (int i = 0; i < value.Length; i++)
          {
            // Only the last path segment is kept, so "src\*.cpp" is stored as "*.cpp", while an
            // entry ending in a separator such as "src\" yields an empty name and is treated as a
            // folder.
            string onlyFileName = Path.GetFileName(value[i]);
            if (String.IsNullOrEmpty(onlyFileName))
            {
              if (!directoryWarning)
                Utility.InformationMessage(Resources.FileMasksContainsDirs);
              directoryWarning = true;
            }
            else if (!Utility.IsMaskPatternSupported(onlyFileName))
            {
              if (!wildcardWarning)
                Utility.InformationMessage(Resources.WildcardNotSupported);
              wildcardWarning = true;
            }
            else
            {
              temp.Add(onlyFileName);
            }
          }

          // Assigned only after the whole loop, so if any entry throws, the previously stored
          // masks stay untouched.
          SettingsManager.Instance.Settings.FileMasks = temp.ToArray();
        }
        catch (ArgumentException e)
        {
          // Path.GetFileName throws ArgumentException for invalid path characters, which gets its
          // own message instead of the exception text.
          Utility.ErrorMessage(Resources.IncorrectPathChars, EnvironmentUtils.GetAppName());
        }
        catch (Exception e)
        {
          Utility.ErrorMessage(e.Message, EnvironmentUtils.GetAppName());
        }
      }
    }


    [Description("You may specify filemasks (for directories) to exclude some files from analysis. The analyzer will not process files meeting the mask's criteria.")]
    [DontCheckFilesOptions(true, DontCheckFilesOptionsAttribute.TypeData.Path)]
    public string[] PathMasks
    {
      get { return SettingsManager.Instance.Settings.PathMasks; }

      set
      {
        try
        {
          List<string> temp = new List<string>();
          bool wildcardWarning = false;
          for (int i = 0; i < value.Length; i++)
          {
            string path = value[i];
            if (String.IsNullOrEmpty(path))
              continue;

            // Folder masks are kept whole rather than cut down to a file name; empty entries are
            // dropped silently and unsupported patterns are warned about once.
            if (!Utility.IsMaskPatternSupported(path))
            {
              if (!wildcardWarning)
                Utility.InformationMessage(Resources.WildcardNotSupported);
              wildcardWarning = true;
            }
            else
            {
              temp.Add(path);
            }
          }

          SettingsManager.Instance.Settings.PathMasks = temp.ToArray();

        }
        catch (Exception e)
        {
          Utility.ErrorMessage(e.Message, EnvironmentUtils.GetAppName());
        }
      }
    }

    /// <summary>
    /// Applies the FileNameMasks and PathMasks rules to the values already in the settings, writes
    /// back only the surviving entries and then saves. One wildcard flag covers both loops, so that
    /// warning appears at most once across file and folder masks.
    /// </summary>
    private void CheckFileMaskCorrectness()
    {
      List<string> temp = new List<string>();
      bool directoryWarning = false;
      bool wildcardWarning = false;
      foreach (string filemask in SettingsManager.Instance.Settings.FileMasks)
      {
        if (String.IsNullOrEmpty(filemask))
          continue;

        string onlyFileName = Path.GetFileName(filemask);
        if (String.IsNullOrEmpty(onlyFileName))
        {
          if (!directoryWarning)
            Utility.InformationMessage(Resources.FileMasksContainsDirs);
          directoryWarning = true;
        }
        else if (!Utility.IsMaskPatternSupported(onlyFileName))
        {
          if (!wildcardWarning)
            Utility.InformationMessage(Resources.WildcardNotSupported);
          wildcardWarning = true;
        }
        else
        {
          temp.Add(onlyFileName);
        }
      }
      SettingsManager.Instance.Settings.FileMasks = temp.ToArray();


      List<string> temp2 = new List<string>(); 
      foreach (string filemask in SettingsManager.Instance.Settings.PathMasks)
      {
        if (String.IsNullOrEmpty(filemask))
          continue;

        if (!Utility.IsMaskPatternSupported(filemask))
        {
          if (!wildcardWarning)
            Utility.InformationMessage(Resources.WildcardNotSupported);
          wildcardWarning = true;
        }
        else
        {
          temp2.Add(filemask);
        }
      }
      SettingsManager.Instance.Settings.PathMasks = temp2.ToArray();

      SettingsManager.Instance.Save(string.Empty);
    }

    protected override string GetPageName()
    {
      return "Don't Check Files";
    }

  } // class OptionsPageDontCheckFiles
} // namespace BelraVex.ObmeRix
