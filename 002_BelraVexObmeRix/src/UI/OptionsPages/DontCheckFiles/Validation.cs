/*
 * WPF validation rules for mask text typed into an options list. They run as a chain of checks and
 * return the first failure's message, or a valid result. The file-name rule rejects blank input
 * unless empties are allowed, rejects input with a directory part, and rejects unsupported
 * wildcard patterns. The path rule skips the directory check.
 */
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
  [ComVisible(false)]
  public class ValidiationFileNameMasks : ValidationRule
  {
    private bool IsValidEmpty { get; set; }
    public ValidiationFileNameMasks(bool isValidEmpty)
    {
      IsValidEmpty = isValidEmpty;
    }
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
      // The direct cast throws if the bound value is not a string.
      string strValue = (string)value;
      if (IsValidEmpty == false && string.IsNullOrWhiteSpace(strValue))
      {
        return new ValidationResult(false, "Value is empty.");
      }
      // Path.GetFileName keeps only the text after the last directory separator. For example,
      // "bin\*.dll" yields "*.dll", which differs from the input, so the mask is rejected.
      if(strValue != System.IO.Path.GetFileName(strValue))
      {
        return new ValidationResult(false, Resources.FileMasksContainsDirs);
      }
      if (Utility.IsMaskPatternSupported(strValue) == false)
      {
        return new ValidationResult(false, Resources.WildcardNotSupported);
      }
      return new ValidationResult(true, null);
    }
  }

  [ComVisible(false)]
  public class ValidiationPathMasks : ValidationRule
  {
    private bool IsValidEmpty { get; set; }
    public ValidiationPathMasks(bool isValidEmpty)
    {
      IsValidEmpty = isValidEmpty;
    }
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
      string strValue = (string)value;

      // Whitespace-only input counts as empty.
      if (IsValidEmpty == false && string.IsNullOrWhiteSpace(strValue))
      {
        return new ValidationResult(false, "Value is empty.");
      }
      if (Utility.IsMaskPatternSupported(strValue) == false)
      {
        return new ValidationResult(false, Resources.WildcardNotSupported);
      }
      return new ValidationResult(true, null);
    }
  }
}
