using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
    /// <summary>
    /// Same as the file-name rule, except that directory parts are allowed.
    /// </summary>
    [ComVisible(false)]
    public class ValidiationPathMasks : ValidationRule
    {
        bool IsValidEmpty
        {
            get;
            set;
        }

        public ValidiationPathMasks(bool isValidEmpty)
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
            if (!IsValidEmpty && string.IsNullOrWhiteSpace(strValue))
            {
                return new ValidationResult(false, "Value is empty.");
            }

            // An allowed blank value still goes through the wildcard check.
            if (!Utility.IsMaskPatternSupported(strValue))
            {
                return new ValidationResult(false, Resources.WildcardNotSupported);
            }

            return new ValidationResult(true, null);
        }
    }
}
