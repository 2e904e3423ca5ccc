using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
    /// <summary>
    /// Accepts only a bare file name with supported wildcards. If isValidEmpty is false, blank
    /// values are rejected.
    /// </summary>
    [ComVisible(false)]
    public class ValidiationFileNameMasks : ValidationRule
    {
        bool IsValidEmpty
        {
            get;
            set;
        }
        public ValidiationFileNameMasks(bool isValidEmpty)
        {
            IsValidEmpty = isValidEmpty;
        }

        /// <summary>
        /// This function evaluates value, which entered user to check in the name of the file.
        /// </summary>
        /// <param name="value">Value entered by the user</param>
        /// <param name="cultureInfo">Informatio for converted all culture</param>
        /// <returns>If the value is matched, it returns true</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string strValue = (string)value;
            if ( !IsValidEmpty && string.IsNullOrWhiteSpace(strValue))
            {
                return new ValidationResult(false, "Value is empty.");
            }
            // Any directory part makes GetFileName differ from the input. For example, "src\*.cs"
            // gives "*.cs", so that value is rejected.
            if (strValue != Path.GetFileName(strValue))
            {
                return new ValidationResult(false, Resources.FileMasksContainsDirs);
            }

            if (!Utility.IsMaskPatternSupported(strValue))
            {
                return new ValidationResult(false, Resources.WildcardNotSupported);
            }

            return new ValidationResult(true, null);
        }
    }
}
