/*
 * Row view model for one keyword filter. Value is bound to the grid, and every change is written
 * straight into OptionsPage.Filters at this row's Index. The filtering control reassigns
 * OptionsPage and Index whenever the row collection changes. The parameterless constructor
 * produces detached rows, whose edits stay local until the control attaches them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace BelraVex.ObmeRix.UI.OptionsPages.KeywordMessageFiltering
{
  class ViewModelItemFilters : DependencyObject
  {
    public static DependencyProperty valueProperty;

    public OptionsPageMessageSuppression OptionsPage { get; set; }
    public int Index { get; set; }
    public string Value 
    {
      get
      {
        return (string)GetValue(valueProperty);
      }
      set
      {
        SetValue(valueProperty, value);
      }
    }

    static ViewModelItemFilters()
    {
      PropertyMetadata metadata = new PropertyMetadata();
      metadata.PropertyChangedCallback += new PropertyChangedCallback(OnChangedValue);
      valueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ViewModelItemFilters), metadata);
    }

    public ViewModelItemFilters()
    {
    }

    public ViewModelItemFilters(OptionsPageMessageSuppression optionsPage, int index)
    {
      Index = index;
      OptionsPage = optionsPage;
      // Assigning Value fires OnChangedValue, which writes the same string back into the array
      // slot it came from.
      Value = OptionsPage.Filters[Index];
    }

    private static void OnChangedValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ViewModelItemFilters viewModelItems = d as ViewModelItemFilters;
      // Skips rows with no page attached, and rows whose index is beyond the current array, for
      // example right after Filters was shrunk.
      if (viewModelItems.OptionsPage != null && viewModelItems.OptionsPage.Filters.Length > viewModelItems.Index)
      {
        viewModelItems.OptionsPage.Filters[viewModelItems.Index] = (string)e.NewValue;
      }
    }
  }
}
