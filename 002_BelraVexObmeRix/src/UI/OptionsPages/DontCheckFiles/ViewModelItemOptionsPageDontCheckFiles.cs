/*
 * View model for one row of an editable mask list. Rows share one string array handed in by their
 * creator, and edits to Value are written back into that array at the row's Index. A row whose
 * Index is past the end of the array is the trailing add row: it shows "+", starts with no value
 * and never writes back. The other rows show "X" and start with their array entry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
  class ViewModelItemOptionsPageDontCheckFiles: DependencyObject
  {
    public static readonly DependencyProperty valueProperty;
    public static readonly DependencyProperty isNewRowProperty;
    public static readonly DependencyProperty IsFocusedElementProperty;

    /// <summary>
    /// Holds the caller's array reference rather than a copy, so writes here are seen by every
    /// holder of the same array.
    /// </summary>
    private string[] Values { get; set; }
    public int Index { get; private set; }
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

    public ViewModelOptionsPageDontCheckFiles ParentViewModel { get; private set; }
    public string TextButton { get; set; }
    public bool IsNewRow 
    {
      get
      {
        return (bool)GetValue(isNewRowProperty);
      }
      set
      {
        SetValue(isNewRowProperty, value);
      }
    }
    public bool IsFocusedElement
    {
      get
      {
        return (bool)GetValue(IsFocusedElementProperty);
      }
      set
      {
        SetValue(IsFocusedElementProperty, value);
      }
    }

    /// <summary>
    /// Both pass-throughs read the parent, so ParentViewModel must be set before they are bound.
    /// </summary>
    public Visibility IsVisibleButtonExplorer{ get { return ParentViewModel.IsVisibleButtonExplorer; } }
    public bool IsFileName { get { return ParentViewModel.IsFileName; } }

    public TextChangedEventHandler OnAddNewItemMasks { get; set; }

    static ViewModelItemOptionsPageDontCheckFiles()
    {
      PropertyMetadata metadata = new PropertyMetadata();
      // Only Value gets a change callback. IsNewRow and IsFocusedElement are plain stored flags.
      metadata.PropertyChangedCallback += new PropertyChangedCallback(OnChangedValue);
      valueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ViewModelItemOptionsPageDontCheckFiles), metadata);
      isNewRowProperty = DependencyProperty.Register("IsNewRow", typeof(bool), typeof(ViewModelItemOptionsPageDontCheckFiles));
      IsFocusedElementProperty = DependencyProperty.Register("IsFocusedElement", typeof(bool), typeof(ViewModelItemOptionsPageDontCheckFiles));
    }

    public ViewModelItemOptionsPageDontCheckFiles(ViewModelOptionsPageDontCheckFiles parentViewModel, string[] values, int index)
    {
      ParentViewModel = parentViewModel;
      Values = values;
      Index = index;
      // Index equal to Length marks the add row. For example, with a 3-entry array, indexes 0 to 2
      // are "X" rows and index 3 is the "+" row.
      if(Index < Values.Length)
      {
        TextButton = "X";
        // Assigning Value fires OnChangedValue, which writes the same string back into
        // Values[Index].
        Value = Values[Index];
      }
      else
      {
        TextButton = "+";
      }
    }

   /// <summary>
   /// The cast assumes the callback is only registered for this type, which the static constructor
   /// ensures.
   /// </summary>
   private static void OnChangedValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
     ViewModelItemOptionsPageDontCheckFiles viewModelItems = d as ViewModelItemOptionsPageDontCheckFiles;
     // This guard keeps the add row, and any index past the end of the array, from writing out of
     // range.
     if (viewModelItems.Index < viewModelItems.Values.Length)
     {
       viewModelItems.Values[viewModelItems.Index] = e.NewValue as string;
     }
   }
  }
}
