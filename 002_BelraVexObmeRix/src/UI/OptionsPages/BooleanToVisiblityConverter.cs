/*
 * Maps a bool binding source to Visible or Collapsed and maps back, so that a false value hides an
 * element without reserving layout space for it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public class BooleanToVisiblityConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool; any other type fails the cast.
            return ((Boolean)value) ? Visibility.Visible : Visibility.Collapsed;
        }
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only Visible maps to true; Hidden and Collapsed both give false.
            return ((Visibility)value) == Visibility.Visible;
        }
    }
}
