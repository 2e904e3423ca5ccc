/*
 * Represents one row of a mask list that is edited in place over a string array shared with the
 * caller. Each row knows its slot by Index. A row whose Index is inside the array edits that entry
 * through the Value dependency property. A row at or past the end is the add-row with a "+"
 * button. Page-wide settings, such as the explorer-button visibility and the file-name mode, are
 * read from the parent view model rather than stored on each row.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
    internal class ViewModelItemOptionsPageDontCheckFiles : DependencyObject
    {
        public static readonly DependencyProperty valueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ViewModelItemOptionsPageDontCheckFiles), new PropertyMetadata()
        {
            PropertyChangedCallback = OnChangedValue
        });

        public static readonly DependencyProperty isNewRowProperty = DependencyProperty.Register("IsNewRow", typeof(bool), typeof(ViewModelItemOptionsPageDontCheckFiles));

        public static readonly DependencyProperty IsFocusedElementProperty = DependencyProperty.Register("IsFocusedElement", typeof(bool), typeof(ViewModelItemOptionsPageDontCheckFiles));

        private string[] Values
        {
            get;
            set;
        }

        public int Index
        {
            get;
            private set;
        }

        public string Value
        {
            get { return (string)GetValue(valueProperty); }
            set { SetValue(valueProperty, value); }
        }

        public ViewModelOptionsPageDontCheckFiles ParentViewModel
        {
            get;
            private set;
        }

        public string TextButton
        {
            get;
            set;
        }

        public bool IsNewRow
        {
            get { return (bool)GetValue(isNewRowProperty); }
            set { SetValue(isNewRowProperty, value); }
        }

        public bool IsFocusedElement
        {
            get { return (bool)GetValue(IsFocusedElementProperty); }
            set { SetValue(IsFocusedElementProperty, value); }
        }

        public Visibility IsVisibleButtonExplorer
        {
            get { return ParentViewModel.IsVisibleButtonExplorer; }
        }

        public bool IsFileName
        {
            get { return ParentViewModel.IsFileName; }
        }

        public TextChangedEventHandler OnAddNewItemMasks
        {
            get;
            set;
        }

        public ViewModelItemOptionsPageDontCheckFiles(ViewModelOptionsPageDontCheckFiles parentViewModel, string[] values, int index)
        {
            ParentViewModel = parentViewModel;
            Values = values;
            Index = index;
            // Values and Index must be set before Value, because setting Value raises
            // OnChangedValue, which reads both. With values {"*.tmp","bin"}, index 1 gives an "X"
            // row holding "bin", and index 2 gives the "+" row with Value left unset.
            if (Index < Values.Length)
            {
                TextButton = "X";
                // Initialization Value after all functions
                Value = Values[Index];
            }
            else
            {
                TextButton = "+";
            }
        }

        /// <summary>
        /// Copies each new Value into the shared array at this row's slot, so the caller's array
        /// stays current without a separate save step. The add-row, whose Index is not below the
        /// array length, never writes.
        /// </summary>
        static void OnChangedValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = d as ViewModelItemOptionsPageDontCheckFiles;
            if ( viewModel.Index < viewModel.Values.Length )
                viewModel.Values[viewModel.Index] = e.NewValue as string;
        }
    }
}
