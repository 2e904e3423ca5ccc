/*
 * Holds one keyword filter row and keeps it in step with its slot in the options page's Filters
 * array.
 */
using System.Windows;

namespace BelraVex.ObmeRix.UI.OptionsPages.KeywordMessageFiltering
{
    internal class ViewModelItemFilters : DependencyObject
    {
        public OptionsPageMessageSuppression OptionsPage
        {
            get;
            set;
        }

        public int Index
        {
            get;
            set;
        }

        public static DependencyProperty valueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ViewModelItemFilters), new PropertyMetadata()
        {
            PropertyChangedCallback = OnChangedValue
        });

        public string Value
        {
            get { return (string)GetValue(valueProperty); }
            set { SetValue(valueProperty, value); }
        }

        /// <summary>
        /// Used for rows the grid adds itself. OptionsPage stays null until the control's
        /// collection handler assigns it, so edits made before then are not written back.
        /// </summary>
        public ViewModelItemFilters()
        {

        }

        public ViewModelItemFilters(OptionsPageMessageSuppression optionsPage, int index)
        {
            Index = index;
            OptionsPage = optionsPage;
            Value = OptionsPage.Filters[Index];
        }

        static void OnChangedValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModelItem = d as ViewModelItemFilters;
            // Writes only when the row is linked to a page and Index is inside Filters, so the
            // write never goes out of range of the current array.
            if ( viewModelItem.OptionsPage != null && viewModelItem.OptionsPage.Filters.Length > viewModelItem.Index)
                viewModelItem.OptionsPage.Filters[viewModelItem.Index] = e.NewValue as string; 
        }
    }
}
