/*
 * Holds the settings of one mask list that every row reads through its parent link: the header,
 * whether the explorer button is shown, and whether masks are file names. The row list is a
 * dependency property so the view can bind to it, and IndexProperty is fixed by the constructor.
 */
using System.Collections.Generic;
using System.Windows;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
    internal class ViewModelOptionsPageDontCheckFiles : DependencyObject
    {
        public int IndexProperty
        {
            get;
            set;
        }

        public string Header
        {
            get;
            set;
        }

        public Visibility IsVisibleButtonExplorer
        {
            get;
            set;
        }

        public bool IsFileName
        {
            get;
            set;
        }

        public List<ViewModelItemOptionsPageDontCheckFiles> Options
        {
            get { return (List<ViewModelItemOptionsPageDontCheckFiles>)GetValue(optionsProperty); }
            set { SetValue(optionsProperty, value); }
        }

        public static readonly DependencyProperty optionsProperty =
            DependencyProperty.Register("Options",
                typeof(List<ViewModelItemOptionsPageDontCheckFiles>), typeof(ViewModelOptionsPageDontCheckFiles));

        public ViewModelOptionsPageDontCheckFiles(int indexProperty)
        {
            IndexProperty = indexProperty;
        }
    }
}
