/*
 * Converts between two preprocessor enumerations by member name, matched case-insensitively, and
 * falls back to VisualCPP when a name has no counterpart.
 */
using System;
using System.Windows.Forms;

namespace BelraVex.ObmeRix
{
    public sealed class EnumConverter
    {
        /// <summary>
        /// Converts an enumeration variable of the PreprocessorOptions type to an enumeration variable of the PreprocessorEnum type.
        /// </summary>
        /// <param name="initial">An enumeration variable of the PreprocessorOptions type.</param>
        /// <returns> Returns an enumeration variable of the PreprocessorEnum type.</returns>
        public static PreprocessorEnum ToPreprocessorEnum(PreprocessorOptions initial)
        {
            // Returned when the name is missing from PreprocessorEnum, because Enum.Parse then
            // throws and the empty catch discards the error.
            PreprocessorEnum result = PreprocessorEnum.VisualCPP;

            try
            {
                // Maps by name, not by number: a PreprocessorOptions member becomes the
                // PreprocessorEnum member of the same spelling only if one exists; otherwise the
                // result stays VisualCPP.
                result = (PreprocessorEnum)Enum.Parse(typeof(PreprocessorEnum), initial.ToString(), true);
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Converts an enumeration variable of the PreprocessorEnum type to an enumeration variable of the PreprocessorOptions type.
        /// </summary>
        /// <param name="initial">An enumeration variable of the PreprocessorEnum type.</param>
        /// <returns> Returns an enumeration variable of the PreprocessorOptions type. </returns>
        public static PreprocessorOptions ToPreprocessorOptions(PreprocessorEnum initial)
        {
            // The same fallback applies in this direction: a name with no counterpart leaves
            // VisualCPP.
            PreprocessorOptions result = PreprocessorOptions.VisualCPP;

            try
            {
                result = (PreprocessorOptions)Enum.Parse(typeof(PreprocessorOptions), initial.ToString(), true);
            }
            catch
            {
            }

            return result;
        }
    }
}
