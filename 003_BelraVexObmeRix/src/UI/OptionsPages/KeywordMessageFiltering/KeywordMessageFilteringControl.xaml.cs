/*
 * Backs an options page that edits keyword filters in a DataGrid, with one ViewModelItemFilters
 * row for each entry of the page's Filters array. Each PreviewOpenPage rebuilds the rows from
 * Filters. Edits flow back through each row's Value, and adding or removing rows rebuilds the
 * whole array. On Loaded the control registers focus and Tab callbacks with Helper, so focus can
 * enter the grid from the dialog and Tab can step between rows before leaving it. Errors while
 * loading and syncing go to Utility.ProcessInternalError.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.VisualStudio.Shell;

namespace BelraVex.ObmeRix.UI.OptionsPages.KeywordMessageFiltering
{
    /// <summary>
    /// Interaction logic for KeywordMessageFilteringControl.xaml
    /// </summary>
    [ComVisible(false)]
    public partial class KeywordMessageFilteringControl : UserControl
    {
        OptionsPageMessageSuppression _optionsPage;

        public KeywordMessageFilteringControl(OptionsPageMessageSuppression optionsPage)
        {
            InitializeComponent();
            this.PreviewKeyDown += Helper.currentUserControl_PreviewKeyDown;
            this.PreviewMouseDown += Helper.currentUserControl_PreviewMouseDown;
            _optionsPage = optionsPage;
            _optionsPage.PreviewOpenPage += OptionsPageMessageSuppression_PreviewOpenPage;
        }

        private void OptionsPageMessageSuppression_PreviewOpenPage(object sender, EventArgs e)
        {
            LoadFilters();
        }

        private void KeywordMessageFilteringControl_Loaded(object sender, RoutedEventArgs e)
        {
            var callbackReceiveEvent = new CallbacksReceiveEvents();
            callbackReceiveEvent.GotFocuse += CallbacksReceiveEvents_GotFocuse;
            callbackReceiveEvent.KeyTab += CallbacksReceiveEvents_KeyTab;
            Helper.InitializeUserControlForOptionsWindowsVisualStudio(sender as UserControl, callbackReceiveEvent);
        }

        /// <summary>
        /// Unless focus arrived after a mouse down, moves keyboard focus into the grid and selects
        /// the first row. This is deferred to ContextIdle priority, so it runs after the
        /// dispatcher's pending higher-priority work. Always returns false.
        /// </summary>
        private bool CallbacksReceiveEvents_GotFocuse(bool afterMouseDown)
        {
            if ( !afterMouseDown )
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(
                    () => {
                        dataGridFilters.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        dataGridFilters.SelectedIndex = 0;
                    }
                ));
            }
            return false;
        }

        /// <summary>
        /// The result becomes the hook's handled flag: false lets Tab leave the grid and true keeps
        /// it inside. With 3 rows, Tab on row 2 (3 - 1 == 2) or Shift+Tab on row 0 returns false.
        /// </summary>
        private bool CallbacksReceiveEvents_KeyTab()
        {
            if ( ( (Keyboard.Modifiers & ModifierKeys.Shift) == 0 && dataGridFilters.Items.Count - 1 == dataGridFilters.SelectedIndex ) ||
                    ( (Keyboard.Modifiers & ModifierKeys.Shift) != 0 && dataGridFilters.SelectedIndex == 0 ) )
                return false;
            return true;
        }

        private void LoadFilters()
        {
            try
            {
                ShowDescriptionProperty();
                ObservableCollection<ViewModelItemFilters> viewModelItems = new ObservableCollection<ViewModelItemFilters>();
                for (int index = 0; index < _optionsPage.Filters.Length; index++)
                {
                    viewModelItems.Add(new ViewModelItemFilters(_optionsPage, index));
                }
                // The handler is attached after the rows are added, so filling the collection does
                // not rewrite Filters.
                viewModelItems.CollectionChanged += viewModelItems_CollectionChanged;
                dataGridFilters.ItemsSource = viewModelItems;
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        void ShowDescriptionProperty()
        {
            // The header shows the property name and the body shows its Description attribute, or
            // empty text when the property has none.
            PropertyInfo activeProperty = typeof(OptionsPageMessageSuppression).GetProperty("Filters");
            headerDescription.Text = activeProperty.Name;
            var attribute = Helper.GetAttribute<DescriptionAttribute>(activeProperty);
            if ( attribute != null)
            {
                bodyDescription.Text = attribute.Description;
                return;
            }
            bodyDescription.Text = "";
        }

        void viewModelItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                ObservableCollection<ViewModelItemFilters> viewModelItems = sender as ObservableCollection<ViewModelItemFilters>;
                // Any add or remove rebuilds Filters from all rows in order and turns null or
                // empty values into a single space, so rows "a", null, "b" give {"a", " ", "b"}.
                // Rows are then renumbered and relinked to the page, because removal shifts
                // positions and a row added by the grid starts with no page and Index 0.
                _optionsPage.Filters = (from vmi in viewModelItems select (string.IsNullOrEmpty(vmi.Value) ? " " : vmi.Value)).ToArray();
                if (_optionsPage.Filters.Length != 0)
                {
                    for (int i = 0; i < viewModelItems.Count; i++)
                    {
                        viewModelItems[i].OptionsPage = _optionsPage;
                        viewModelItems[i].Index = i;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        private void dataGridFilters_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                // When the selection leaves a row whose value is blank or whitespace, that row is
                // removed. The removal raises the collection handler, which shrinks Filters.
                if ( e.RemovedCells.Count > 0 )
                {
                    var removeItemInfo = e.RemovedCells.First();
                    var removeItem = removeItemInfo.Item as ViewModelItemFilters;
                    if ( removeItem !=null && string.IsNullOrWhiteSpace(removeItem.Value))
                    {
                        (dataGridFilters.ItemsSource as ObservableCollection<ViewModelItemFilters>).Remove(removeItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        private void dataGridFilters_Unloaded(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ViewModelItemFilters> viewModelItems = dataGridFilters.ItemsSource as ObservableCollection<ViewModelItemFilters>;
            // On unload, Filters is written from the row values as they are, without the space
            // substitution the collection handler applies.
            _optionsPage.Filters = (from vmi in viewModelItems select vmi.Value).ToArray();
        }

        /// <summary>
        /// Sort on DataGrid is dissabled.
        /// </summary>
        private void dataGridFilters_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
        }
    }
}
