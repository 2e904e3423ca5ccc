/*
 * Turns a CategoryStatuses value into display text for a one-way WPF binding. Convert reflects on
 * the enum member's field and uses the text of its first attribute, read as a
 * DescriptionAttribute, or the member name when the field has no attributes.
 */
using System;
using System.Reflection;
using System.Windows.Data;
using System.ComponentModel;
using System.Globalization;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    /// <summary>
    /// Base on code from
    /// http://stackoverflow.com/questions/1415140/can-my-enums-have-friendly-names
    /// </summary>
    public sealed class EnumDescriptionConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Looks up the enum's public field by its name and reads only the first attribute on that
        /// field. For example, a member with no attributes, such as Hide, yields the string "Hide".
        /// </summary>
        private string GetEnumDescription(CategoryStatuses enumObj)
        {
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            object[] attribArray = fieldInfo.GetCustomAttributes(false);

            if (attribArray.Length == 0)
            {
                return enumObj.ToString();
            }
            else
            {
                DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
                return attrib.Description;
            }
        }


        object IValueConverter.Convert(object value, Type targetType,
                                       object parameter, CultureInfo culture)
        {
            // A null value is returned as is, so an unset binding source shows nothing.
            if (value == null)
            {
                return value;
            }

            // Only a CategoryStatuses value bound to a string target is accepted; any other
            // combination throws.
            if (!(value is CategoryStatuses) || !(targetType == typeof(string)))
            {
                throw new ArgumentException("Incorect type for this converter!");
            }

            CategoryStatuses myEnum = (CategoryStatuses)value;
            string description = GetEnumDescription(myEnum);
            return description;
        }

        /// <summary>
        /// Always yields an empty string, so no status is ever written back to the source.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType,
                                           object parameter, CultureInfo culture)
        {
            return string.Empty;
        }

        #endregion
    }
}
