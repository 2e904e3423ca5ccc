/*
 * Lists the options page's detectable-error settings as a filterable tree grouped by category,
 * rebuilding it each time the page is about to open. Reflection collects the page's public
 * properties that carry a DescriptionAttribute and a category attribute, groups them by name, and
 * FillCategories turns each group into a DetectableErrorsCategory with DetectableErrorsOption
 * children in the observable collection bound to the tree. Typing in the filter box narrows the
 * options, double-click or Space toggles an option, and changing a category to Show, Hide or
 * Disable asks the user to confirm. Focus and Tab handling goes through CallbacksReceiveEvents so
 * the control fits into the hosting options window.
 */
namespace BelraVex.ObmeRix.UI.OptionsPages
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    using BelraVex.ObmeRix.CommonTypes;

    /// <summary>
    /// Interaction logic for DetectableErrorsControl.xaml
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class DetectableErrorsControl : UserControl
    {
        /// <summary>
        /// Bound once as the tree's ItemsSource; it is cleared and refilled in place, so the tree
        /// follows through collection change notifications.
        /// </summary>
        private readonly ObservableCollection<DetectableErrorsCategory> _categories = new ObservableCollection<DetectableErrorsCategory>();

        private OptionsPageDetectableErrors _optionsPage;
        /// <summary>
        /// Cached on first use by the ScrollViewer property.
        /// </summary>
        private ScrollViewer _scrollViewer;

        public DetectableErrorsControl(OptionsPageDetectableErrors optionsPage)
        {
            this.InitializeComponent();
            this.PreviewKeyDown += Helper.currentUserControl_PreviewKeyDown;
            this.PreviewMouseDown += Helper.currentUserControl_PreviewMouseDown;

            this._optionsPage = optionsPage;
            // Subscribing here makes the tree rebuild from the page's current property values
            // every time the page is about to open.
            this._optionsPage.PreviewOpenPage += this.OptionsPageDetectableErrors_PreviewOpenPage;

            this.treeviewList.ItemsSource = this._categories;
        }

        private void OptionsPageDetectableErrors_PreviewOpenPage(object sender, EventArgs e)
        {
            try
            {
                using (new BelraVex.ObmeRix.UI.Progress())
                {
                    // Clearing the filter first keeps the empty filter box consistent with the
                    // rebuilt list, which starts unfiltered.
                    this.textBoxFilter.Text = string.Empty;

                    // Sorting by key puts categories in alphabetical order of their names before
                    // they are added to the tree.
                    var properties = this.GetProperties(this._optionsPage).OrderBy(pair => pair.Key);
                    FillCategories(properties, this._optionsPage);
                }
            }
            catch (Exception err)
            {
                BelraVex.ObmeRix.Utility.ProcessInternalError(err);
            }
        }

        private void DetectableErrorsControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only GotFocuse and KeyTab are wired; KillFocuse stays null, so SendKillFocuse only
            // resets the flags.
            CallbacksReceiveEvents receiveEvents = new CallbacksReceiveEvents();
            receiveEvents.GotFocuse += this.CallbacksReceiveEvents_GotFocuse;
            receiveEvents.KeyTab += this.CallbacksReceiveEvents_KeyTab;

            Helper.InitializeUserControlForOptionsWindowsVisualStudio(sender as UserControl, receiveEvents);
        }

        /// <summary>
        /// Returns true in every case.
        /// </summary>
        private bool CallbacksReceiveEvents_GotFocuse(bool afterMouseDown)
        {
            // if only not mouse click
            if (!afterMouseDown)
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(()=> { this.textBoxFilter.Focus(); }));
            // When focus arrives by keyboard, the filter box is focused at ContextIdle priority,
            // after pending input and layout work; after a mouse press focus is left where the
            // click put it.
            return true;
        }

        /// <summary>
        /// Returns false only for Shift+Tab on the filter box or plain Tab from inside this tree,
        /// reporting the Tab as not handled by the control so focus can move out; every other case,
        /// including an exception, returns true.
        /// </summary>
        private bool CallbacksReceiveEvents_KeyTab()
        {
            try
            {
                // try to move tab from textbox filter
                FrameworkElement focusedControl = Keyboard.FocusedElement as FrameworkElement;
                if (focusedControl == this.textBoxFilter)
                {
                    // if shift then close
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                        return false;
                }
                else
                {
                    // try to go out of tree view
                    // in tree view now
                    ItemsControl parent = focusedControl as ItemsControl;
                    // Walks up from the focused item through its owning ItemsControls until a
                    // TreeView is reached or the chain ends in null, for example when focus is
                    // outside any tree item.
                    while (!(parent is TreeView) && parent != null)
                        parent = ItemsControl.ItemsControlFromItemContainer(parent as DependencyObject);

                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && parent == this.treeviewList)
                    {
                        // la last item in tree - close it
                        return false;
                    }
                }
            }
            catch (Exception err)
            {
                Utility.ProcessInternalError(err);
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the category collection from scratch, so any earlier category objects and their
        /// event subscriptions are dropped from the tree.
        /// </summary>
        private void FillCategories(IEnumerable<KeyValuePair<string, List<PropertyInfo>>> properties, OptionsPageDetectableErrors optionsPage)
        {
            this._categories.Clear();

            foreach (KeyValuePair<string, List<PropertyInfo>> category in properties)
            {
                DetectableErrorsCategory item = new DetectableErrorsCategory()
                {
                    Category = category.Key,
                    OptionsPage = optionsPage,
                    Errors = new ObservableCollection<DetectableErrorsOption>()
                };

                foreach (PropertyInfo errorProperty in category.Value)
                {
                    // A property marked with AnalysisGroupCategoryAttribute stands for the whole
                    // category rather than a single error; if a group holds several, the last one
                    // seen is kept.
                    bool catProperty = null != System.Attribute.GetCustomAttribute(errorProperty, typeof(AnalysisGroupCategoryAttribute)) as AnalysisGroupCategoryAttribute;

                    if (catProperty)
                    {
                        item.DiableAnalysisProperty = errorProperty;
                    }
                    else
                    {
                        DetectableErrorsOption error = new DetectableErrorsOption()
                        {
                            ErrorProperty = errorProperty,
                            Owner = item,
                        };

                        item.Errors.Add(error);
                    }
                }

                // The status is computed only after all options are added, and the confirmation
                // handler is attached afterwards, so any status change raised during this first
                // computation reaches no handler from this control.
                item.UpdateCategoryStatus();
                item.CategoryStatusChanging += this.category_CategoryStatusChanging;
                this._categories.Add(item);
            }
        }

        /// <summary>
        /// Show message if need
        /// </summary>
        /// <param name="e"></param>
        private void category_CategoryStatusChanging(object sender, CategoryStatusChangingEventArgs e)
        {
            // Only confirmation for Hide, Show and Disable is requested; other statuses pass
            // without a prompt.
            DetectableErrorsCategory category = sender as DetectableErrorsCategory;
            if (category == null)
                return;

            if (e.NewStatus == CategoryStatuses.Hide
             || e.NewStatus == CategoryStatuses.Show
             || e.NewStatus == CategoryStatuses.Disable)
            {
                bool isShow = e.NewStatus == CategoryStatuses.Show;
                // Disable takes its own message; otherwise Show picks the show-all text and Hide
                // the hide-all text.
                string message = (e.NewStatus == CategoryStatuses.Disable)
                    ? BelraVex.ObmeRix.Resources.DetectableErrorsDisable 
                    : (isShow)
                    ? BelraVex.ObmeRix.Resources.DetectableErrorsShowAll
                    : BelraVex.ObmeRix.Resources.DetectableErrorsHideAll;

                MessageBoxResult result = MessageBox.Show(message, EnvironmentUtils.GetAppName(), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                // Cancel sets CancelCategoryChange; OK leaves the flag untouched, so the change
                // proceeds.
                if (result == MessageBoxResult.Cancel)
                    e.CancelCategoryChange = true;
            }
        }

        /// <summary>
        /// Get and the order properties
        /// </summary>
        private IDictionary<string, List<PropertyInfo>> GetProperties(OptionsPageDetectableErrors optionsPage)
        {
            // Groups properties by category name, for example two properties with Category "X" and
            // a DescriptionAttribute end up in one list under "X".
            Dictionary<string, List<PropertyInfo>> properties = new Dictionary<string, List<PropertyInfo>>();
            // Reads the public properties of the page's runtime type, so those declared by derived
            // page types are included.
            PropertyInfo[] options = optionsPage.GetType().GetProperties();

            for (int i = 0; i < options.Length; ++i)
            {
                // skip indexed properties
                if (options[i].GetIndexParameters().Length > 0)
                    continue;
                CategoryAttribute categoryattr = System.Attribute.GetCustomAttribute(options[i], typeof(CategoryAttribute)) as CategoryAttribute;
                AnalysisGroupCategoryAttribute analysisGoup = System.Attribute.GetCustomAttribute(options[i], typeof(AnalysisGroupCategoryAttribute)) as AnalysisGroupCategoryAttribute;
                bool isCat = categoryattr != null;
                bool isGroup = analysisGoup != null;
                bool isDescription = System.Attribute.GetCustomAttribute(options[i], typeof(DescriptionAttribute)) is DescriptionAttribute;

                // AnalysisGroupCategoryAttribute wins over CategoryAttribute: a property carrying
                // both, with group "A" and category "B", is filed under "A" only.
                if (isGroup && isDescription)
                {
                    if (properties.ContainsKey(analysisGoup.CategoryName))
                        properties[analysisGoup.CategoryName].Add(options[i]);
                    else
                        properties.Add(analysisGoup.CategoryName, new List<PropertyInfo> { options[i] });
                    continue;
                }

                // Properties lacking a DescriptionAttribute, or lacking both category attributes,
                // are left out of the tree.
                if (isCat)
                {
                    // check for category definition
                    // based on description attribute
                    if (isDescription)
                    {
                        if (properties.ContainsKey(categoryattr.Category))
                            properties[categoryattr.Category].Add(options[i]);
                        else
                            properties.Add(categoryattr.Category,
                                new List<PropertyInfo> { options[i] });
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// Expand item in tree view
        /// </summary>
        private void SetCategoryTreeItemExpansion(DetectableErrorsCategory category, bool expand)
        {
            // get item
            TreeViewItem item = treeviewList.ItemContainerGenerator
                .ContainerFromItem(category) as TreeViewItem;

            // ContainerFromItem yields null when no container has been generated for the category
            // yet, in which case nothing changes.
            if (item != null)
            {
                // check if item can be expanded
                if (expand && !item.IsExpanded)
                {
                    // expanded item
                    item.IsExpanded = true;
                }
                else if (!expand && item.IsExpanded)
                {
                    // collapse item
                    item.IsExpanded = false;
                }
            }
        }

        // events
        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            if (item == null)
                return;

            // Only option items toggle; a category item's data context is not a
            // DetectableErrorsOption, so double-clicking it does nothing here.
            DetectableErrorsOption error = item.DataContext as DetectableErrorsOption;
            if (error == null)
                return;

            error.Enable = !error.Enable;
        }

        private void OnItemKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Space toggles the focused option in the same way as a double click; other keys
                // are ignored.
                if (e.Key == Key.Space)
                {
                    TreeViewItem item = sender as TreeViewItem;
                    if (item == null)
                        return;

                    if (item.DataContext == null)
                        return;

                    if (item.DataContext is DetectableErrorsOption)
                    {
                        DetectableErrorsOption error = (DetectableErrorsOption)item.DataContext;
                        error.Enable = !error.Enable;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// This event handler fires whenever the text in the TextBox changes.
        /// Do the filtering stuff here.
        /// </summary>
        private void textBoxFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!(sender is TextBox))
                    return;

                TextBox textbox = sender as TextBox;
                if (textbox == null)
                    return;

                // The text is trimmed and lower-cased before filtering, so " Abc " filters the
                // same as "abc"; the event arguments are never read, which lets
                // SearchTextBox_Search pass null.
                string filterText = textbox.Text.Trim().ToLower();
                ApplyFilter(filterText);
            }
            catch (Exception err)
            {
                Utility.ProcessInternalError(err);
            }
        }

        protected ScrollViewer ScrollViewer
        {
            get
            {
                // Assumes the tree's first visual child holds the ScrollViewer as its own first
                // child; the result is cached, including a failed lookup only until the next call.
                if (_scrollViewer == null)
                {
                    var child = VisualTreeHelper.GetChild(this.treeviewList, 0);
                    if (child != null)
                        _scrollViewer = VisualTreeHelper.GetChild(child, 0) as ScrollViewer;
                }
                return _scrollViewer;
            }
        }

        private void ApplyFilter(string text)
        {
            // An empty string clears the filter: every category's combo box is enabled again and
            // every category that is not disabled is collapsed.
            bool isfiltered = !string.IsNullOrEmpty(text);

            for (int i = 0; i < this._categories.Count; i++)
            {
                // While filtering, combo boxes are disabled and each non-disabled category is
                // expanded, for example text "abc" sets EnableComboBox false and Expand true.
                this._categories[i].EnableComboBox = !isfiltered;
                if (this._categories[i].CategoryStatus != CategoryStatuses.Disable)
                    this._categories[i].Expand = isfiltered;
            }

            for (int i = 0; i < this._categories.Count; i++)
            {
                DetectableErrorsCategory current = this._categories[i];
                // Options of disabled categories keep their current search state, since criteria
                // are applied only inside categories that are not disabled.
                if (current.CategoryStatus != CategoryStatuses.Disable)
                {
                    for (int j = current.Errors.Count - 1; j >= 0; j--)
                    {
                        DetectableErrorsOption error = current.Errors[j];
                        error.ApplySearchCriteria(text);
                    }
                }
            }

            // update scroll
            this.Dispatcher.BeginInvoke(new Action(()=> { this.ScrollViewer.ScrollToVerticalOffset(this.ScrollViewer.VerticalOffset + 0.00001); }),
                System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }

        /// <summary>
        /// The search routed event reuses the text-changed handler so both paths filter by the same
        /// rules.
        /// </summary>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            textBoxFilter_TextChanged(sender, null);
        }
    }
}
