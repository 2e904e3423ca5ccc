/*
 * Builds an editable tree of boolean rule settings by reflecting over the options page object, and
 * keeps that tree in step with the page's property values. Each time the page opens, GetProperties
 * groups the page's described properties by category name, and FillCategories turns each group
 * into a DetectableErrorsCategory with one DetectableErrorsOption per rule. A property marked with
 * AnalysisGroupCategoryAttribute becomes that category's disable flag instead of a row. Rows read
 * and write the page's properties directly through PropertyInfo, and every write recomputes the
 * owning category's status. Status changes to Show, Hide or Disable are confirmed by the user
 * through the CategoryStatusChanging event before they are applied. The filter text box narrows
 * which rows are visible by matching against each rule's name and description.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Threading;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI.OptionsPages;

namespace BelraVex.ObmeRix.UI.OptionsPages {
  /// <summary>
  /// Interaction logic for DetectableErrorsControl.xaml
  /// </summary>
  [ComVisible(false)]
  public partial class DetectableErrorsControl : UserControl
  {
    private OptionsPageDetectableErrors _optionsPage;
    /// <summary>
    /// The tree's items source is bound once in the constructor; FillCategories clears and refills
    /// this same instance, so the binding never has to be replaced.
    /// </summary>
    private ObservableCollection<DetectableErrorsCategory> _categories = new ObservableCollection<DetectableErrorsCategory>();

    public DetectableErrorsControl(OptionsPageDetectableErrors optionsPage) {
      InitializeComponent();
      PreviewKeyDown  += Helper.currentUserControl_PreviewKeyDown;
      PreviewMouseDown += Helper.currentUserControl_PreviewMouseDown;

      _optionsPage = optionsPage;
      // Rebuilding on every page open makes the tree reflect the option values the page holds at
      // that moment.
      _optionsPage.PreviewOpenPage +=
        new OnOpenPageEventHandler(OptionsPageDetectableErrors_PreviewOpenPage);
      treeviewList.ItemsSource = _categories;
    }

    private void OptionsPageDetectableErrors_PreviewOpenPage(object sender,
        EventArgs e)
    {
      try {
      using (new Progress()) {
        // Setting the text raises TextChanged, which clears any filter on the old categories
        // before they are discarded.
        this.textBoxFilter.Text = string.Empty;
        // Categories are ordered by name with the default string comparer; rows inside a category
        // keep reflection order.
        var properties = GetProperties(_optionsPage).OrderBy(pair => pair.Key);
        FillCategories(properties, _optionsPage);
      }
        }
      catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
    }
    private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e) {
      TreeViewItem item = sender as TreeViewItem;
      if(item == null)
        return;

      DetectableErrorsOption data = item.DataContext as DetectableErrorsOption;
      if (data == null)
        return;

      // Toggling Enable writes straight to the options page property and makes the owning category
      // recompute its status.
      data.Enable = !data.Enable;
    }

    private void OnItemKeyDown(object sender, KeyEventArgs e)
    {
      try {
        // Only Space toggles a rule row; category rows are not DetectableErrorsOption, so they are
        // left alone.
        if(e.Key == Key.Space) {
          TreeViewItem item = sender as TreeViewItem;
          if(item == null)
            return;
          if(item.DataContext == null)
            return;
          if(item.DataContext is DetectableErrorsOption) {
            var typedItem = (DetectableErrorsOption)(item.DataContext);
            typedItem.Enable = !(typedItem.Enable);
          }
        }
        }
      catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
      }

    #region Filter

    private void textBoxFilter_TextChanged(object sender, TextChangedEventArgs e) {
      try {
        if (!(sender is TextBox))
          return;
        var senderAsTextBox = sender as TextBox;
        if (senderAsTextBox == null)
          return;
        // Trimming turns whitespace-only input into an empty filter; lower-casing pairs with
        // ApplySearchCriteria, which lower-cases caption and description too, so matching ignores
        // case.
        var text = senderAsTextBox.Text.Trim().ToLower();
        ApplyFilter(text);
        }
      catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
    }

    /// <summary>
    /// Finds the tree's ScrollViewer on first use by taking the first child of the first child of
    /// the TreeView, then caches it in _scrollViewer.
    /// </summary>
    protected ScrollViewer ScrollViewer {
      get {
        if(_scrollViewer == null) {
          DependencyObject treeViewItemsPresenter
            = VisualTreeHelper.GetChild(this.treeviewList, 0);
          if(treeViewItemsPresenter != null)
            _scrollViewer = VisualTreeHelper.GetChild(treeViewItemsPresenter, 0) as ScrollViewer;
        }
        return _scrollViewer;
      }
    }

    ScrollViewer _scrollViewer = null;

    private void ApplyFilter(string text)
    {
      //Если есть какой-то текст - включаем стейт фильтрации, запрещаем менять категории
      // и раскрываем все категории.
      bool filterIsSet = !string.IsNullOrEmpty(text);

      // First pass: while a filter is set, status changes are locked and every category that is
      // not disabled is expanded; an empty filter unlocks and collapses them. Disabled categories
      // keep whatever expansion they had.
      for(int i = 0; i < _categories.Count; ++i) {
        _categories[i].EnableComboBox = !filterIsSet;
        if(_categories[i].CategoryStatus != CategoryStatuses.Disable)
          _categories[i].Expand = filterIsSet;
      }

      //Фильтруем.
      for(int i = 0; i < _categories.Count; ++i) {
        DetectableErrorsCategory category = _categories[i];

        //Can it be visible?
        if(category.CategoryStatus == CategoryStatuses.Disable) {
          continue;
        }

        //Custom inspects category items.
        for(int j = category.Errors.Count - 1; j >= 0; --j) {
          category.Errors[j].ApplySearchCriteria(text);
        }
      }

      //No wonder but it helps to refresh.
      this.Dispatcher.BeginInvoke(new Action(
        () => { ScrollViewer.ScrollToVerticalOffset(
          ScrollViewer.VerticalOffset + 0.00001);
        }), DispatcherPriority.ContextIdle);
    }

    #endregion

    private void FillCategories(IEnumerable<KeyValuePair<string, List<PropertyInfo>>> properties,
                                OptionsPageDetectableErrors optionsPage) {

      // Old category objects are dropped here, but the CategoryStatusChanging subscription made on
      // them stays attached to them.
      _categories.Clear();
      foreach(var property in properties) {
        string categoryName = property.Key;
        DetectableErrorsCategory category = new DetectableErrorsCategory();
        category.Category = categoryName;
        category.OptionsPage = optionsPage;
        category.Errors = new ObservableCollection<DetectableErrorsOption>();
        foreach(PropertyInfo propertyInfo in property.Value) {

          AnalysisGroupCategoryAttribute analysisGCAttribute =
            Attribute.GetCustomAttribute(propertyInfo, typeof (AnalysisGroupCategoryAttribute)) as AnalysisGroupCategoryAttribute;

          // The flag property is not shown as a row; if a group held several such properties, the
          // last one wins.
          if (analysisGCAttribute != null) {
            category.DiableAnalysisProperty = propertyInfo;
            continue;
          }
          DetectableErrorsOption categoryValue = new DetectableErrorsOption();
          categoryValue.ErrorProperty = propertyInfo;
          categoryValue.Owner = category;
          category.Errors.Add(categoryValue);
        }
        // UpdateCategoryStatus writes the status field directly, so building the tree never
        // triggers the confirmation prompt.
        category.UpdateCategoryStatus();
        category.CategoryStatusChanging += category_CategoryStatusChanging;
        _categories.Add(category);
      }
    }

    private void DetectableErrorsControl_Loaded(object sender, RoutedEventArgs e)
    {
      CallbacksReceiveEvents callbacksReceiveEvents = new CallbacksReceiveEvents();
      // The two callbacks are handed to Helper, which decides when to call them.
      callbacksReceiveEvents.GotFocuse = CallbacksReceiveEvents_GotFocuse;
      callbacksReceiveEvents.KeyTab    = CallbacksReceiveEvents_KeyTab;
      Helper.InitializeUserControlForOptionsWindowsVisualStudio(sender as UserControl, callbacksReceiveEvents);
    }

    /// <summary>
    /// Always returns true; focus moves to the filter box only when it did not arrive through a
    /// mouse press.
    /// </summary>
    private bool CallbacksReceiveEvents_GotFocuse(bool afterMouseDown) {
      // Если фокус получает сам UserControl (а не фокус внутри него). Например, на кнопку (кнопка Назад на панели).
      // Кнопка был нажат мышкой, и по логике фокус получать не должна - он одна и устанвливает его.
      if (!afterMouseDown) {
        // Deferred to ContextIdle so the focus request runs after the current focus change has
        // finished.
        this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => {
          this.textBoxFilter.Focus();
        }));
      }
      return true;
    }

    /// <summary>
    /// Returns false to let Tab or Shift+Tab leave the control, and true otherwise, including after
    /// an exception.
    /// </summary>
    private bool CallbacksReceiveEvents_KeyTab() {
      try {
        //Если фокус у TextBox, то по Shift+Tab отваливаемся наружу,
        // иначе (по Tab) входим в TreeView.
        FrameworkElement focusedElement = Keyboard.FocusedElement as FrameworkElement;
        if(focusedElement == this.textBoxFilter) {
          if((Keyboard.Modifiers & ModifierKeys.Shift) > 0)
            return false;
        } else {
          //Check if focused is Category Item
          ItemsControl focusedElementIC = focusedElement as ItemsControl;
          // Climbs from the focused container through its parent ItemsControls until it reaches a
          // TreeView, or null when focus is outside any tree.
          while(!(focusedElementIC is TreeView) && (focusedElementIC != null)) {
            focusedElementIC = ItemsControl.ItemsControlFromItemContainer(focusedElementIC);
          }
          if((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && focusedElementIC == this.treeviewList)
            return false;
        }
      }
      catch (Exception ex) {
        Utility.ProcessInternalError(ex);
      }
      return true;
    }

    private void category_CategoryStatusChanging(object sender, CategoryStatusChangingEventArgs e) {
      if(!(sender is DetectableErrorsCategory))
        return;

      // A change to Custom is not confirmed; Disable, Show and Hide each pick their own message.
      if(e.NewStatus == CategoryStatuses.Hide ||
         e.NewStatus == CategoryStatuses.Show ||
         e.NewStatus == CategoryStatuses.Disable) {

        bool show = e.NewStatus == CategoryStatuses.Show;
        string message = e.NewStatus == CategoryStatuses.Disable ? global::BelraVex.ObmeRix.Resources.DetectableErrorsDisable :
                         (show ? global::BelraVex.ObmeRix.Resources.DetectableErrorsShowAll : global::BelraVex.ObmeRix.Resources.DetectableErrorsHideAll);
        if(MessageBox.Show(
          message,
          EnvironmentUtils.GetAppName(),
          MessageBoxButton.OKCancel,
          MessageBoxImage.Asterisk
        ) == MessageBoxResult.Cancel) {
          // Cancelling sets the flag that makes OnCategoryStatusChanging return false, so the
          // setter reverts instead of applying the change.
          e.CancelCategoryChange = true;
        }
      }
    }

    /// <summary>
    /// Groups the page's public non-indexed properties by category name and keeps only those with a
    /// DescriptionAttribute. AnalysisGroupCategoryAttribute takes precedence over
    /// CategoryAttribute: a property carrying Category("A") together with
    /// AnalysisGroupCategory("B") is filed under "B" only. Properties with neither attribute are
    /// left out.
    /// </summary>
    private IDictionary<string, List<PropertyInfo>> GetProperties(OptionsPageDetectableErrors optionsPage) {
      var dictionary = new Dictionary<string, List<PropertyInfo>>();

      // Properties are taken from the runtime type, so those of a derived page class are included.
      PropertyInfo[] propertyes = optionsPage.GetType().GetProperties();

      for(var i = 0; i < propertyes.Length; ++i) {
        var hasIndexers = propertyes[i].GetIndexParameters().Length != 0;
        if(hasIndexers)
          continue;

        var categoryAttribute = Attribute.GetCustomAttribute(propertyes[i], typeof(CategoryAttribute)) as CategoryAttribute;

        AnalysisGroupCategoryAttribute analysisGCAttribute =
            Attribute.GetCustomAttribute(propertyes[i], typeof(AnalysisGroupCategoryAttribute)) as AnalysisGroupCategoryAttribute;

        var isHaveCategoryAttribute = categoryAttribute != null;
        var isHaveAnalysisGCAttribute = analysisGCAttribute != null;

        var descriptionAttribute = Attribute.GetCustomAttribute(propertyes[i], typeof(DescriptionAttribute)) as DescriptionAttribute;
        var isValid = descriptionAttribute != null;
        if(isHaveAnalysisGCAttribute && isValid) {

          if(dictionary.ContainsKey(analysisGCAttribute.CategoryName)) {
            dictionary[analysisGCAttribute.CategoryName].Add(propertyes[i]);
          } else {
            dictionary.Add(analysisGCAttribute.CategoryName,
            new List<PropertyInfo> {propertyes[i]});
          }
          continue;
        }
        
        if(isHaveCategoryAttribute && isValid) {
          if (dictionary.ContainsKey(categoryAttribute.Category)) {
            dictionary[categoryAttribute.Category].Add(propertyes[i]);
          } else {
            dictionary.Add(categoryAttribute.Category,
            new List<PropertyInfo> {propertyes[i]});
          }
        }
      }
      return dictionary;
    }

    /// <summary>
    /// When the container has not been generated yet, ContainerFromItem returns null and nothing
    /// changes; IsExpanded is written only when it differs from the requested value.
    /// </summary>
    private void SetCategoryTreeItemExpansion(DetectableErrorsCategory category, bool expand) {
      //Нам нужен контейнер категории. В контейнер записываем свойство IsExpanded.
      var categoryItem = treeviewList.
        ItemContainerGenerator.ContainerFromItem(category)as TreeViewItem;
      if (categoryItem != null) {
        if (expand && !categoryItem.IsExpanded) {
          categoryItem.IsExpanded = true;
          return;
        }
        if (!expand && categoryItem.IsExpanded) {
          categoryItem.IsExpanded = false;
          return;
        }
      }
    }

    private void SearchTextBox_Search(object sender, RoutedEventArgs e)
    {
      // The event args are not used by the TextChanged handler, so null is passed; sender must be
      // the TextBox or nothing happens.
      textBoxFilter_TextChanged(sender, null);
    }
  }

  /// <summary>
  /// A one-way converter that shows a CategoryStatuses value as the text of its
  /// DescriptionAttribute.
  /// </summary>
  public sealed class EnumDescriptionConverter : IValueConverter {
    #region Help - How to work with Enum values and constants strings at once.

    //Получаем описание для перечисляемого типа константы, используя атрибут Description.
    private string GetEnumDescription(CategoryStatuses enumObj) {
      // Looks up the enum field named by the value, for example the field Show for
      // CategoryStatuses.Show, and falls back to the value's name when that field has no
      // attributes.
      FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
      object[] attribArray = fieldInfo.GetCustomAttributes(false);
      if(attribArray.Length == 0) {
        return enumObj.ToString();
      } else {
        DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
        return attrib.Description;
      }
    }

    #endregion

    #region Implementation of IValueConverter

    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      if(value == null)
        return value;

      // Only a CategoryStatuses value converted to string is accepted; any other value or target
      // type throws.
      if((!(value is CategoryStatuses) || targetType != typeof(string)))
        throw new ArgumentException("Incorect type for this converter!");

      CategoryStatuses enumValue = (CategoryStatuses)value;
      return GetEnumDescription(enumValue);
    }

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      // Converting back always yields an empty string, so the binding is meant to be one-way.
      return string.Empty;
    }

    #endregion
  }

  [ValueConversion(typeof(bool), typeof(Visibility))]
  public class BooleanToVisiblityConverter : IValueConverter {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      // true maps to Visible and false to Collapsed; converting back treats only Visible as true,
      // so Hidden and Collapsed both become false.
      return (bool) value ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return (Visibility)value == Visibility.Visible;
    }
  }

  /// <summary>
  /// View model for one category row; it holds the status, expansion and filter flags that the tree
  /// binds to, and owns the rule rows in Errors.
  /// </summary>
  public class DetectableErrorsCategory : INotifyPropertyChanged {
    /// <summary>
    /// The object whose properties every PropertyInfo in this category reads and writes.
    /// </summary>
    public OptionsPageDetectableErrors OptionsPage;
    public DetectableErrorsCategory() {
    }

    private bool _visible = true;
    private bool _enableComboBox = true;
    /// <summary>
    /// Starts as Custom and is replaced by UpdateCategoryStatus once Errors has been filled.
    /// </summary>
    private CategoryStatuses _categoryStatus = CategoryStatuses.Custom;

    private PropertyInfo _disableAnalysisProperty;

    /// <summary>
    /// The selectable statuses in a fixed order: Disable, Custom, Show, Hide.
    /// </summary>
    static DetectableErrorsCategory() {
      _categoryActions = new List<CategoryStatuses>();
      _categoryActions.Add(CategoryStatuses.Disable);
      _categoryActions.Add(CategoryStatuses.Custom);
      _categoryActions.Add(CategoryStatuses.Show);
      _categoryActions.Add(CategoryStatuses.Hide);
    }
    private static readonly List<CategoryStatuses> _categoryActions;

    public static Array GetCategoryActions() {
      // A new array is returned on every call, so callers cannot change the shared list.
      return _categoryActions.ToArray();
    }

    public string Category { get; set; }

    private void SetVisibilityForAllErrors(bool enable) {
      foreach(DetectableErrorsOption error in Errors) {
        error.Visible = enable;
      }
    }

    public bool Expand {
      get { return _expand; }
      set {
        _expand = value;
        OnPropertyChanged("Expand");
      }
    }
    bool _expand = false;

    public PropertyInfo DiableAnalysisProperty {
      get { return _disableAnalysisProperty; }
      set { _disableAnalysisProperty = value; }
    }

    /// <summary>
    /// Checks if category is visible
    /// </summary>
    public bool Visible {
      get {
        return _visible;
      }
      set {
        _visible = value;
        OnPropertyChanged("Visible");
      }
    }

    public bool EnableComboBox {
      get { return _enableComboBox; }
      set {
        _enableComboBox = value;
        OnPropertyChanged("EnableComboBox");
      }
    }

    /// <summary>
    /// Computed on each read; it raises no notification on its own, so UpdateChildrenVisibility
    /// must be called for bindings to re-read it.
    /// </summary>
    public bool HasVisibleChildren {
      get {
        foreach(DetectableErrorsOption error in Errors) {
          if(error.Visible)
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Updates binding via property for false to true.
    /// </summary>
    public void UpdateChildrenVisibility() {
      OnPropertyChanged("HasVisibleChildren");
    }

    /// <summary>
    /// The field briefly holds the rejected value so it matches what the binding just pushed; the
    /// deferred action then restores the original value and raises the change once the binding
    /// update has finished, so the control shows the old status again.
    /// </summary>
    private void RevertCategoryChange(CategoryStatuses newStatus, CategoryStatuses originalStatus) {
      _categoryStatus = newStatus;
      Action action = () => {
        _categoryStatus = originalStatus;
        OnPropertyChanged("CategoryStatus");
      };
      //Если нет Dispatcher'а, то метод выполняется не в основном потоке и обновление не требуется, т.к. он ещё не создан.
      if (Dispatcher.CurrentDispatcher != null)
        Dispatcher.CurrentDispatcher.BeginInvoke(action, DispatcherPriority.ContextIdle);
      else
        action();
    }

    /// <summary>
    /// Derives the status from the number of enabled rules. With 5 rules, 0 enabled gives Hide, 5
    /// gives Show and 2 gives Custom; an empty Errors list gives Hide. This bypasses the setter, so
    /// a Disable status can be overwritten here and is only restored on the next read of
    /// CategoryStatus.
    /// </summary>
    public void UpdateCategoryStatus() {
      int enabled = Errors.Count(error => error.Enable);
      if (enabled == 0) {
        _categoryStatus = CategoryStatuses.Hide;
      } else if (enabled == Errors.Count) {
        _categoryStatus = CategoryStatuses.Show;
      } else {
        _categoryStatus = CategoryStatuses.Custom;
      }
      OnPropertyChanged("CategoryStatus");
    }

    public CategoryStatuses CategoryStatus {
      get {
        // Any read of CategoryStatus first checks the group's disable flag on the options page. If
        // the flag is set, the status is forced to Disable and every rule row is hidden. Once the
        // flag is cleared, the rows are shown again and the status is derived from them. Reading
        // this property therefore has side effects and needs DiableAnalysisProperty to be
        // assigned.
        bool disabled = (bool)(_disableAnalysisProperty.GetValue(this.OptionsPage, null));
        // When the flag is cleared, visibility is restored before the status is recomputed, so the
        // status reflects the current Enable values.
        if(disabled && _categoryStatus != CategoryStatuses.Disable) {
          _categoryStatus = CategoryStatuses.Disable;
          this.SetVisibilityForAllErrors(false);
        } else if(!disabled && _categoryStatus == CategoryStatuses.Disable) {
          this.SetVisibilityForAllErrors(true);
          UpdateCategoryStatus();
        }
        return this._categoryStatus;
      }
      set {
        try {
        // Re-selecting the current status is a no-op and shows no prompt.
        if (_categoryStatus == value)
          return;

        CategoryStatuses originalStatus = _categoryStatus;
        if (!OnCategoryStatusChanging(value)) {
          RevertCategoryChange(value, originalStatus);
          return;
        }

        // Any status other than Disable first clears the disable flag; going from Disable to
        // Custom therefore re-enables the group and keeps each rule's own Enable value.
        if (value != CategoryStatuses.Disable) {
          if ((bool)(_disableAnalysisProperty.GetValue(this.OptionsPage, null))) {
            _disableAnalysisProperty.SetValue(this.OptionsPage, false, null);
          }
          SetVisibilityForAllErrors(true);
        }
        if (value == CategoryStatuses.Disable) {
          // The flag is read back after it is written; if the page did not keep true, the change
          // is reverted.
          _disableAnalysisProperty.SetValue(this.OptionsPage, true, null);
          if ((bool)(_disableAnalysisProperty.GetValue(this.OptionsPage, null)) == false) {
            RevertCategoryChange(value, originalStatus);
            return;
          }
          SetVisibilityForAllErrors(false);
        }

        // Show and Hide switch every rule on or off; each Enable setter calls
        // UpdateCategoryStatus, so the field passes through intermediate values before the final
        // assignment below.
        if (value == CategoryStatuses.Hide || value == CategoryStatuses.Show) {
          bool setTo = value == CategoryStatuses.Show;
          SetEnableabilityForAllErrors(setTo);
        }

        _categoryStatus = value;
        OnPropertyChanged("CategoryStatus");
      }
        catch (Exception ex) {
          // An exception leaves whatever steps already ran applied and is only reported.
          Utility.ProcessInternalError(ex);
        }
      }
    }

    private void SetEnableabilityForAllErrors(bool enable) {
      for(int i = 0; i < Errors.Count; ++i) {
        Errors[i].Enable = enable;
      }
    }

    public ObservableCollection<DetectableErrorsOption> Errors { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    public event CategoryStatusChangingEventHandler CategoryStatusChanging;

    private void OnPropertyChanged(string name) {
      PropertyChangedEventHandler handler = PropertyChanged;
      if(handler != null) {
        handler(this, new PropertyChangedEventArgs(name));
      }
    }

    private bool OnCategoryStatusChanging(CategoryStatuses newStatus) {
      CategoryStatusChangingEventHandler handler = CategoryStatusChanging;
      if(handler != null) {
        var args = new CategoryStatusChangingEventArgs(_categoryStatus, newStatus);
        handler(this, args);
        return !args.CancelCategoryChange;
      }
      return true;
    }


    /// <summary>
    /// Re-raises notifications for the category and all its rows, so bound controls re-read values
    /// that changed on the options page.
    /// </summary>
    public void UpdateBinding() {
      OnPropertyChanged("CategoryStatus");
      //Обновляем биндинг у нижних элементов.
      for(int i = 0; i < Errors.Count; ++i) {
        Errors[i].UpdateBinding();
      }
    }
  }

  /// <summary>
  /// View model for one rule row, bound to a single boolean property on the Owner's options page.
  /// </summary>
  public class DetectableErrorsOption : INotifyPropertyChanged {
    public DetectableErrorsCategory Owner;
    public PropertyInfo ErrorProperty;

    public string Caption {
      // The caption is the property name itself, which is also one of the texts the filter matches
      // against.
      get { return ErrorProperty.Name; }
    }

    public string Description {
      get {
        // Fallback text used when the property has no DescriptionAttribute.
        var defaultDescription = "No Description for " + ErrorProperty.Name + " Property!";
        if(Attribute.GetCustomAttribute(ErrorProperty,
          typeof (DescriptionAttribute)) is DescriptionAttribute) {
          DescriptionAttribute description =
            Attribute.GetCustomAttribute(ErrorProperty,
                                         typeof(DescriptionAttribute)) as DescriptionAttribute;
          return description.Description;
        }
        return defaultDescription;
      }
    }
    public bool Enable {
      // The value is read live from the options page on every access; nothing is cached here.
      get { return (bool)ErrorProperty.GetValue(Owner.OptionsPage, null); }
      set {
        ErrorProperty.SetValue(Owner.OptionsPage, value, null);
        OnPropertyChanged("Enable");
        // Setting one rule can move the category between Hide, Custom and Show.
        Owner.UpdateCategoryStatus();
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string name) {
      PropertyChangedEventHandler handler = PropertyChanged;
      if(handler != null) {
        handler(this, new PropertyChangedEventArgs(name));
      }
    }

    public void UpdateBinding() {
      OnPropertyChanged("Enable");
      OnPropertyChanged("Visible");
    }


    /// <summary>
    /// Backs Visible; every row starts visible.
    /// </summary>
    bool _isMatch = true;
    public void ApplySearchCriteria(string criteria)
    {
      // A disabled category hides its rows whatever the filter says; reading CategoryStatus also
      // syncs it with the disable flag.
      if (Owner.CategoryStatus == CategoryStatuses.Disable) {
        this.Visible = false;
        return;
      }

      if (String.IsNullOrEmpty(criteria)) {
        this.Visible = true; return;
      }

      //Match text in caption or in description.
      this.Visible = this.Caption.ToLower().Contains(criteria) ||
                     this.Description.ToLower().Contains(criteria);
    }

    public bool Visible {
      get { return _isMatch; }
      set {
        // Notifications go out only on a real change, and the owner is told so it can re-raise
        // HasVisibleChildren.
        if (value == _isMatch) return;
        _isMatch = value;
        this.OnPropertyChanged("Visible");
        Owner.UpdateChildrenVisibility();
      }
    }
  }

  /// <summary>
  /// Carries the current and requested status to CategoryStatusChanging handlers; a handler sets
  /// CancelCategoryChange to true to veto the change.
  /// </summary>
  public class CategoryStatusChangingEventArgs : EventArgs {
    private readonly CategoryStatuses _currentStatus;
    private readonly CategoryStatuses _newStatus;

    public CategoryStatusChangingEventArgs(CategoryStatuses currentStatus, CategoryStatuses newStatus) {
      _currentStatus = currentStatus;
      _newStatus = newStatus;
      CancelCategoryChange = false;
    }

    public CategoryStatuses NewStatus
    {
      get { return _newStatus; }
    }

    public CategoryStatuses CurrentStatus
    {
      get { return _currentStatus; }
    }

    public bool CancelCategoryChange { get; set; }
  }
}
