/*
 * State for one mask-list section of the page. It holds the header text, whether the explorer
 * button is visible, and whether entries are file names. Item rows read those last two values
 * through their ParentViewModel. The rows themselves are exposed as the Options dependency
 * property for binding. IndexProperty is fixed at construction and has no other use here.
 */
using System.Collections.Generic;
using System.Windows;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
  class ViewModelOptionsPageDontCheckFiles : DependencyObject
  {
    public static readonly DependencyProperty optionsProperty;

    public int IndexProperty { get; set; }    
    public string Header { get; set; }
    public Visibility IsVisibleButtonExplorer { get; set; }
    public bool IsFileName { get; set; }
    public List<ViewModelItemOptionsPageDontCheckFiles> Options
    {
      get
      {
        return (List<ViewModelItemOptionsPageDontCheckFiles>)GetValue(optionsProperty);
      }
      set
      {
        SetValue(optionsProperty, value);
      }
    }

    static ViewModelOptionsPageDontCheckFiles()
    {
      // Options is a plain List, so only assigning a new list raises a property change. Adding or
      // removing items in place raises no notification.
      optionsProperty = DependencyProperty.Register("Options", typeof(List<ViewModelItemOptionsPageDontCheckFiles>), typeof(ViewModelOptionsPageDontCheckFiles));
    }

    public ViewModelOptionsPageDontCheckFiles(int indexProperty)
    {
      IndexProperty = indexProperty;
    }
  }
}
