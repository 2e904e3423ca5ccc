/*
 * Code-behind for the keyword filter options page, whose grid edits the page's Filters array
 * through one row view model per entry. Rows are rebuilt each time the page is about to open. Any
 * change to the row collection rebuilds Filters and renumbers the rows. Moving off a blank row
 * deletes it, and unloading copies the final values back. Loaded registers focus and Tab callbacks
 * with Helper, so keyboard entry from the dialog lands in the grid and Tab leaves only from the
 * first or last row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;

namespace BelraVex.ObmeRix.UI.OptionsPages.KeywordMessageFiltering
{
  [ComVisible(false)]
  public partial class KeywordMessageFilteringControl : UserControl
  {
    private OptionsPageMessageSuppression _optionsPage;

    public KeywordMessageFilteringControl(OptionsPageMessageSuppression optionsPage)
    {
      InitializeComponent();
      this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Helper.currentUserControl_PreviewKeyDown);
      this.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(Helper.currentUserControl_PreviewMouseDown);
      _optionsPage = optionsPage;
      // Reloading on every open, rather than once at construction, picks up changes made to
      // Filters while the page was closed.
      _optionsPage.PreviewOpenPage += new OnOpenPageEventHandler(OptionsPageMessageSuppression_PreviewOpenPage);
    }

    void OptionsPageMessageSuppression_PreviewOpenPage(object sender, EventArgs e)
    {
      LoadFilters();
    }

    /// <summary>
    /// Runs on each load, and the new callback set replaces any earlier one registered under the
    /// same window handle.
    /// </summary>
    void KeywordMessageFilteringControl_Loaded(object sender, RoutedEventArgs e)
    {
      CallbacksReceiveEvents callbacksReceiveEvents = new CallbacksReceiveEvents();
      callbacksReceiveEvents.GotFocuse += new CallbacksReceiveEvents.OnGotFocuse(CallbacksReceiveEvents_GotFocuse);
      callbacksReceiveEvents.KeyTab += new CallbacksReceiveEvents.OnKeyTab(CallbacksReceiveEvents_KeyTab);
      Helper.InitializeUserControlForOptionsWindowsVisualStudio(sender as UserControl, callbacksReceiveEvents);
    }

    /// <summary>
    /// Only keyboard entry moves focus into the grid and selects the first row. ContextIdle
    /// priority defers this until pending layout and input work is done. Returning false keeps this
    /// delegate registered in Helper.
    /// </summary>
    bool CallbacksReceiveEvents_GotFocuse(bool afterMouseDown)
    {
      if (afterMouseDown == false)
      {
        this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => {
          dataGridFilters.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
          dataGridFilters.SelectedIndex = 0;
        }));
      }
      return false;
    }

    /// <summary>
    /// Returns false when Tab would leave the grid: plain Tab on the last row, or Shift+Tab on the
    /// first. For example, with 5 rows and SelectedIndex 4, Tab returns false and the dialog moves
    /// focus on. Otherwise the grid keeps Tab.
    /// </summary>
    bool CallbacksReceiveEvents_KeyTab()
    {
      if (((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) == 0 && dataGridFilters.Items.Count - 1 == dataGridFilters.SelectedIndex) ||
          ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0 && dataGridFilters.SelectedIndex == 0))
      {
        return false;
      }
      return true;
    }

    private void LoadFilters()
    {
      try
      {
        ShowDescriptionProperty();

        ObservableCollection<ViewModelItemFilters> viewModelItems = new ObservableCollection<ViewModelItemFilters>();
        for (int i = 0; i < _optionsPage.Filters.Length; ++i)
        {
          // Each row's constructor reads its initial value from Filters[i].
          viewModelItems.Add(new ViewModelItemFilters(_optionsPage, i));
        }
        // Subscribing after the loop keeps the initial Adds from rebuilding Filters.
        viewModelItems.CollectionChanged += new NotifyCollectionChangedEventHandler(viewModelItems_CollectionChanged);
        this.dataGridFilters.ItemsSource = viewModelItems;
      }
      catch (Exception exception)
      {
        Utility.ProcessInternalError(exception);
      }      
    }

    private void ShowDescriptionProperty()
    {
      // The property is looked up by name. The header shows that name, and the body shows its
      // Description text, or blank when there is none.
      PropertyInfo activeProperty = typeof(OptionsPageMessageSuppression).GetProperty("Filters");
      this.headerDescription.Text = activeProperty.Name;
      DescriptionAttribute description = Helper.GetAttribute<DescriptionAttribute>(activeProperty);
      if (description != null)
      {
        this.bodyDescription.Text = description.Description;
      }
      else
      {
        this.bodyDescription.Text = "";
      }
    }

    void viewModelItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      try
      {
        ObservableCollection<ViewModelItemFilters> viewModelItems = sender as ObservableCollection<ViewModelItemFilters>;
        // Builds a fresh Filters array from the current rows, storing null or empty values as a
        // single space.
        _optionsPage.Filters = viewModelItems.Select(vmi => string.IsNullOrEmpty(vmi.Value) ? " " : vmi.Value).ToArray<string>();
        if (_optionsPage.Filters.Length > 0)
        {
          // Rows write into OptionsPage.Filters[Index], so each row must point at the new array
          // with its current position. For example, after removing row 1 of 3, the old row 2
          // becomes Index 1. A stale index would overwrite the wrong slot or be skipped.
          for (int i = 0; i < viewModelItems.Count; ++i)
          {
            viewModelItems[i].OptionsPage = _optionsPage;
            viewModelItems[i].Index = i;
          }
        }
      }
      catch (Exception exception)
      {
        Utility.ProcessInternalError(exception);
      }      
    }

    private void dataGridFilters_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
      try
      {
        // Only the first cell that lost selection is checked. If its row is blank or whitespace,
        // removing it triggers the collection handler, which shrinks Filters.
        if (e.RemovedCells.Count > 0)
        {
          System.Windows.Controls.DataGridCellInfo dataGridCellInfo = e.RemovedCells.First();
          ViewModelItemFilters viewModelItem = dataGridCellInfo.Item as ViewModelItemFilters;
          if (viewModelItem != null)
          {
            if (string.IsNullOrWhiteSpace(viewModelItem.Value))
            {
              ObservableCollection<ViewModelItemFilters> viewModelItems = dataGridFilters.ItemsSource as ObservableCollection<ViewModelItemFilters>;
              viewModelItems.Remove(viewModelItem);
            }
          }
        }
      }
      catch (Exception exception)
      {
        Utility.ProcessInternalError(exception);
      }
    }

    private void dataGridFilters_Unloaded(object sender, RoutedEventArgs e)
    {
      ObservableCollection<ViewModelItemFilters> viewModelItems = dataGridFilters.ItemsSource as ObservableCollection<ViewModelItemFilters>;
      // Unlike the collection handler, this copies values unchanged, with no space substitution.
      // It relies on LoadFilters having set ItemsSource.
      _optionsPage.Filters = viewModelItems.Select(vmi => vmi.Value).ToArray<string>();
    }

    private void dataGridFilters_Sorting(object sender, DataGridSortingEventArgs e)
    {
      // Marking the event handled cancels column sorting, so the grid always shows filters in
      // array order.
      e.Handled = true;
      return;
    }
  }
}
