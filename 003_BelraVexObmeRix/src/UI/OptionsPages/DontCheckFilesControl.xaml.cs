namespace BelraVex.ObmeRix.UI.OptionsPages
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using ViewModelItemOptionsPageDontCheckFiles = DontCheckFiles.ViewModelItemOptionsPageDontCheckFiles;
    using ViewModelOptionsPageDontCheckFiles = DontCheckFiles.ViewModelOptionsPageDontCheckFiles;
    using ValidiationFileNameMasks = DontCheckFiles.ValidiationFileNameMasks;
    using ValidiationPathMasks = DontCheckFiles.ValidiationPathMasks;

    /// <summary>
    /// Interaction logic for DontCheckFilesControl.xaml
    /// </summary>
    [ComVisibleAttribute(false)]
    public partial class DontCheckFilesControl : UserControl
    {
        /// <summary>
        /// Страница опций, значения которой редактируются.
        /// </summary>
        private OptionsPageDontCheckFiles _optionsPage;

        /// <summary>
        /// Gets or sets a value indicating whether to set the cursor position to the end.
        /// When a item focused.
        /// </summary>
        private bool IsMoveCursor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether.
        /// page open.
        /// </summary>
        private bool IsLoadPage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether.
        /// Focus move on page save.
        /// </summary>
        private bool IsClosePage { get; set; }

        /// <summary>
        /// Названия свойств страницы опций на вкладке <see cref="UI.OptionsPages.OptionsPageDontCheckFiles"/> и описание.
        /// </summary>
        private string[] namePropertes = new[] { "FileNameMasks", "PathMasks" };

        /// <summary>
        /// Инициализировать экземпляр класса <see cref="DontCheckFilesControl"/> используя страницу опций <see cref="UI.OptionsPages.OptionsPageDontCheckFiles"/>.
        /// </summary>
        /// <param name="parentPage">
        /// Страница опций.
        /// </param>
        public DontCheckFilesControl(OptionsPageDontCheckFiles parentPage)
        {
            this.InitializeComponent();

            this.PreviewKeyDown += Helper.currentUserControl_PreviewKeyDown;
            this.PreviewMouseDown += Helper.currentUserControl_PreviewMouseDown;
            this._optionsPage = parentPage;
            this._optionsPage.PreviewOpenPage += this.OptionsPageDontCheckFiles_PreviewOpenPage;
            this._optionsPage.PreviewClosePage += this.OptionsPageDontCheckFiles_PreviewClosePage;
        }

        /// <summary>
        /// Для синхронизации нажатия на кнопки в пуле.
        /// </summary>
        static private object lockKeyPool = new object();

        /// <summary>
        /// Event raised when page open.
        /// </summary>
        /// <param name="sender">
        /// Sender of this event.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void OptionsPageDontCheckFiles_PreviewOpenPage(object sender, EventArgs e)
        {
            this.IsLoadPage = true;
            this.IsClosePage = false;
            // Rebuilds the rows from the page's current values each time the page opens, so edits
            // left over from an earlier, cancelled visit are discarded.
            this.ReloadLoadAllItemsToProperties();
            // Clears IsLoadPage one second after opening, once the initial bindings have pushed
            // their text; the timer disposes itself after its single run.
            new Timer(delayTimerData =>
            {
                // The timer fires on a thread-pool thread, so the flag is reset through the
                // dispatcher on the UI thread.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.IsLoadPage = false;
                }));
                ((Timer)delayTimerData).Dispose();
            }).Change(1000, 0);
        }

        /// <summary>
        /// Event raised when page save.
        /// </summary>
        /// <param name="sender">
        /// Sender of this event.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void OptionsPageDontCheckFiles_PreviewClosePage(object sender, EventArgs e)
        {
            // Once closing has begun, empty text boxes losing focus must not delete rows or write
            // back to the page.
            this.IsClosePage = true;
        }

        /// <summary>
        /// On page load, this method handles the Loaded event (XAML) of the DontCheck files control.
        /// </summary>
        /// <param name="sender">
        /// Source of the event.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void DontCheckFilesControl_Loaded(object sender, RoutedEventArgs e)
        {
            CallbacksReceiveEvents callbacksReceiveEvents = new CallbacksReceiveEvents();
            callbacksReceiveEvents.GotFocuse += this.CallbacksReceiveEvents_GotFocuse;
            callbacksReceiveEvents.KeyTab += this.CallbacksReceiveEvents_KeyTab;
            callbacksReceiveEvents.KillFocuse += this.CallbacksReceiveEvents_KillFocuse;

            Helper.InitializeUserControlForOptionsWindowsVisualStudio(sender as UserControl, callbacksReceiveEvents);
        }

        /// <summary>
        /// On page close, Kill focuse on item <see cref="TreeViewItem"/> in list.
        /// </summary>
        /// <returns>
        /// Возвращает false-переход на следующий элемент.
        /// </returns>
        private bool CallbacksReceiveEvents_KillFocuse()
        {
            if (!this.IsClosePage)
            {
                TextBox currentTextBox = Keyboard.FocusedElement as TextBox;
                // An empty row that still has focus when focus leaves the page is removed here;
                // its LostFocus handler is unhooked first so the same row is not removed twice.
                if (currentTextBox != null && currentTextBox.Text == string.Empty)
                {
                    currentTextBox.LostFocus -= this.TextBoxItemMasks_LostFocus;
                    this.RemoveOption(currentTextBox, false);
                }
            }

            // False lets the host move focus on to its next element.
            return false;
        }

        /// <summary>
        /// On page intial, Focuse on first item <see cref="TreeViewItem"/> in list.
        /// </summary>
        /// <param name="afterMouseDown">
        /// Состояние страницы.
        /// </param>
        /// <returns>
        /// Возвращает true.
        /// </returns>
        private bool CallbacksReceiveEvents_GotFocuse(bool afterMouseDown)
        {
            // After a mouse click the clicked element keeps the focus; only keyboard entry puts
            // focus on the first list header.
            if (!afterMouseDown)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
                {
                    TreeViewItem firstCurrentItem = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                    if (firstCurrentItem != null)
                    {
                        firstCurrentItem.Focus();
                    }
                }));
            }

            return true;
        }

        /// <summary>
        /// On click for shift tab, focus is not called on a list.
        /// Signal for move for next item OptionsWindows VisualStudio.
        /// </summary>
        /// <returns>
        /// Return false - Not move for next item. True - Null focus
        /// </returns>
        private bool CallbacksReceiveEvents_KeyTab()
        {
            try
            {
                ViewModelItemOptionsPageDontCheckFiles viewModelItem = this.treeViewOptions.SelectedItem as ViewModelItemOptionsPageDontCheckFiles;
                if (viewModelItem != null)
                {
                    // Without Shift, leaving from the last list lets the host move focus on;
                    // otherwise true keeps focus on this page.
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && (viewModelItem.ParentViewModel.IndexProperty == this.namePropertes.Length - 1))
                    {
                        return false;
                    }
                }
                else
                {
                    ViewModelOptionsPageDontCheckFiles viewModelOptions = this.treeViewOptions.SelectedItem as ViewModelOptionsPageDontCheckFiles;
                    if (viewModelOptions != null)
                    {
                        // A list header hands focus back to the host on Shift+Tab from the first
                        // list or on Tab from the last list.
                        if ((((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && viewModelOptions.IndexProperty == 0) || ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && viewModelOptions.IndexProperty == this.namePropertes.Length - 1)))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }

            return true;
        }

        /// <summary>
        /// Перегружает все свойства в класс <see cref="ViewModelOptionsPageDontCheckFiles"/> и отображает их на странице.
        /// </summary>
        private void ReloadLoadAllItemsToProperties()
        {
            List<ViewModelOptionsPageDontCheckFiles> optionsLists = new List<ViewModelOptionsPageDontCheckFiles>();

            for (int i = 0; i < this.namePropertes.Length; i++)
            {
                PropertyInfo propertyOptionPage = this.GetPropertyOptionsPage(i);
                string[] itemsValueOptions = propertyOptionPage.GetValue(this._optionsPage, null) as string[];

                ViewModelOptionsPageDontCheckFiles viewModelOptionsAttribute = new ViewModelOptionsPageDontCheckFiles(i);
                viewModelOptionsAttribute.Header = this.namePropertes[i];
                DontCheckFilesOptionsAttribute currentDescription = Helper.GetAttribute<DontCheckFilesOptionsAttribute>(propertyOptionPage);
                viewModelOptionsAttribute.IsVisibleButtonExplorer = currentDescription == null ? Visibility.Collapsed : currentDescription.VisibilityButtonExplorer;
                // currentDescription is dereferenced here without the null check used on the line
                // above, so each listed property must carry DontCheckFilesOptionsAttribute.
                viewModelOptionsAttribute.IsFileName = currentDescription.TypeDataProperty == DontCheckFilesOptionsAttribute.TypeData.FileName;
                viewModelOptionsAttribute.Options = this.ConvertItemToViewModel(viewModelOptionsAttribute, itemsValueOptions);
                // Every list ends with one empty row used to type a new mask; the other handlers
                // rely on it being the last element.
                viewModelOptionsAttribute.Options.Add(this.GetEmptyRow(itemsValueOptions, viewModelOptionsAttribute));

                optionsLists.Add(viewModelOptionsAttribute);
            }

            this.treeViewOptions.ItemsSource = optionsLists;
            // Containers exist only after layout, so expanding is deferred to ContextIdle; one
            // container per name in namePropertes is expected.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
            {
                for (int i = 0; i < this.namePropertes.Length; i++)
                {
                    (this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem).IsExpanded = true;
                }
            }));
        }

        /// <summary>
        /// Наступила смена фокуса.
        /// </summary>
        /// <param name="sender">
        /// Sender объект.
        /// </param>
        /// <param name="e">
        /// EventArgs e объект.
        /// </param>
        private void TreeViewOptions_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                ViewModelOptionsPageDontCheckFiles newValue = e.NewValue as ViewModelOptionsPageDontCheckFiles;
                if (newValue != null)
                {
                    // IndexProperty indexes namePropertes, so header order and property order stay
                    // in step.
                    PropertyInfo propertyOptionPage = typeof(OptionsPageDontCheckFiles).GetProperty(this.namePropertes[newValue.IndexProperty]);
                    this.ShowDescriptionProperty(propertyOptionPage);
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Конвертирует в модель для отображения данных.
        /// </summary>
        /// <param name="viewModel">
        /// Модель свойства.
        /// </param>
        /// <param name="items">
        /// Список.
        /// </param>
        /// <returns>
        /// Список моделей элементов.
        /// </returns>
        private List<ViewModelItemOptionsPageDontCheckFiles> ConvertItemToViewModel(ViewModelOptionsPageDontCheckFiles viewModel, string[] items)
        {
            List<ViewModelItemOptionsPageDontCheckFiles> optionsLists = new List<ViewModelItemOptionsPageDontCheckFiles>();

            for (int i = 0; i < items.Length; i++)
            {
                // Each row keeps its index in the saved array; the focus and removal code finds
                // the row container by that index.
                ViewModelItemOptionsPageDontCheckFiles ith = new ViewModelItemOptionsPageDontCheckFiles(viewModel, items, i);
                ith.IsNewRow = false;
                optionsLists.Add(ith);
            }

            return optionsLists;
        }

        /// <summary>
        /// Отображает описание выбранного свойства на странице.
        /// </summary>
        /// <param name="propertyInfo">
        /// Значения метода свойства.
        /// </param>
        private void ShowDescriptionProperty(PropertyInfo propertyInfo)
        {
            this.headerDescription.Text = propertyInfo.Name;
            var getDescription = Helper.GetAttribute<DescriptionAttribute>(propertyInfo);
            if (getDescription != null)
            {
                this.bodyDescription.Text = getDescription.Description;
            }
            else
            {
                this.bodyDescription.Text = string.Empty;
            }
        }

        /// <summary>
        /// on Click by button open explorer folder.
        /// </summary>
        /// <param name="sender">
        /// Object sender param.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void Button_OpenExplorerFolder(object sender, RoutedEventArgs e)
        {
            try
            {
                using (System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                    if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        ViewModelItemOptionsPageDontCheckFiles viewModel = GetViewModel(sender);
                        // Setting Value through the view model updates the bound text box as well.
                        viewModel.Value = folderDialog.SelectedPath;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// When control gets the focus, the item is highlighted.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void TextBoxItemMasks_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ViewModelItemOptionsPageDontCheckFiles idItem = GetViewModel(sender);
                this.SetFooterText(sender, e, idItem.ParentViewModel.Header);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// In the case when other means are not used, we delete the line.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void TextBoxItemMasks_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox currnentTextBox = sender as TextBox;
            if (currnentTextBox != null)
            {
                // An emptied existing row is deleted when it loses focus, unless the page is
                // closing.
                if (!this.IsClosePage && currnentTextBox.Text == string.Empty)
                {
                    this.RemoveOption(sender, true);
                }
            }
        }

        /// <summary>
        /// Changed value.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // While IsLoadPage is set, text changes come from filling the bound text boxes,
                // and the footer must not be overwritten by them.
                if (!this.IsLoadPage)
                {
                    ViewModelItemOptionsPageDontCheckFiles idItem = GetViewModel(sender);
                    this.SetFooterText(sender, e, idItem.ParentViewModel.Header);
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Changed value when focus moves to the next element in the list.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void TextBox_DelayTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);

                // Only the empty new row has OnAddNewItemMasks attached (see GetEmptyRow), so
                // typing into an existing row never appends a row.
                if (viewModelItem.OnAddNewItemMasks != null && !string.IsNullOrEmpty(viewModelItem.Value))
                {
                    viewModelItem.OnAddNewItemMasks(sender, e);
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// При вводе значения, добавляем новую строку в конец списка.
        /// </summary>
        /// <param name="sender">
        /// Sender объект.
        /// </param>
        /// <param name="e">
        /// EventArgs объект.
        /// </param>
        private void AddNewItemMasks(object sender, TextChangedEventArgs e)
        {
            try
            {
                ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);
                ViewModelOptionsPageDontCheckFiles viewModel = viewModelItem.ParentViewModel;

                PropertyInfo propertyOptionPage = this.GetPropertyOptionsPage(viewModel.IndexProperty);
                // Saves every non-empty value, including the text just typed in the new row, then
                // rebuilds the rows from the saved array so the typed value becomes a normal row.
                propertyOptionPage.SetValue(this._optionsPage, viewModel.Options.Where(o => !string.IsNullOrEmpty(o.Value)).Select(o => o.Value).ToArray(), null);

                List<ViewModelItemOptionsPageDontCheckFiles> optionsLists = this.ConvertItemToViewModel(viewModel, (string[])propertyOptionPage.GetValue(this._optionsPage, null));
                optionsLists.Add(this.GetEmptyRow((string[])propertyOptionPage.GetValue(this._optionsPage, null), viewModel));
                viewModel.Options = optionsLists;
                // Clears the old new-row model; it has been replaced in Options, so this does not
                // blank the value just saved.
                viewModelItem.Value = string.Empty;

                TreeViewItem itemTrenViev = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModel.IndexProperty) as TreeViewItem;
                // Count - 2 is the last real row, the one just added; for 3 saved values plus the
                // empty row, Count is 4 and the focus goes to index 2.
                TreeViewItem focusElement = itemTrenViev.ItemContainerGenerator.ContainerFromIndex(optionsLists.Count - 2) as TreeViewItem;

                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
                {
                    try
                    {
                        focusElement.Focus();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Set text in footer description item.
        /// </summary>
        /// <param name="text">
        /// Text title.
        /// </param>
        /// <param name="currentTextBox">
        /// Current <see cref="TextBox"/> control.
        /// </param>
        private void SetFooter(string text, TextBox currentTextBox)
        {
            this.headerDescription.Text = text;
            this.bodyDescription.Text = currentTextBox.Text;
        }

        /// <summary>
        /// On click by button remove <see cref="TextBox"/> item from list.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void ButtonDeleteItemMasks_Click(object sender, RoutedEventArgs e)
        {
            this.RemoveOption(sender, true);
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="isSetFocusedNextElement">
        /// Set next element focused on remove.
        /// </param>
        private void RemoveOption(object sender, bool isSetFocusedNextElement)
        {
            try
            {
                ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);
                // The trailing empty row is never deleted, so the list always keeps one row for
                // typing a new mask.
                if (!viewModelItem.IsNewRow)
                {
                    ViewModelOptionsPageDontCheckFiles viewModel = viewModelItem.ParentViewModel;
                    // Removes the edited row by its index, then removes the trailing empty row;
                    // the saved array is rebuilt from the remaining real rows only, and a fresh
                    // empty row is added again below.
                    viewModelItem.ParentViewModel.Options.RemoveAt(viewModelItem.Index);
                    // After the first RemoveAt the last element is still the empty new row, since
                    // that row is always appended last; this keeps it out of the saved values.
                    viewModelItem.ParentViewModel.Options.RemoveAt(viewModelItem.ParentViewModel.Options.Count - 1);

                    PropertyInfo propertyOptionPage = this.GetPropertyOptionsPage(viewModel.IndexProperty);
                    propertyOptionPage.SetValue(this._optionsPage, viewModel.Options.Select(o => o.Value).ToArray(), null);
                    List<ViewModelItemOptionsPageDontCheckFiles> optionsLists = this.ConvertItemToViewModel(viewModel, (string[])propertyOptionPage.GetValue(this._optionsPage, null));
                    optionsLists.Add(this.GetEmptyRow((string[])propertyOptionPage.GetValue(this._optionsPage, null), viewModel));
                    viewModel.Options = optionsLists;
                    if (isSetFocusedNextElement)
                    {
                        TreeViewItem itemTrenViev = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.ParentViewModel.IndexProperty) as TreeViewItem;
                        // Focuses the row that now sits at the removed index, i.e. the one that
                        // followed it; with rows [a, b, empty] and b removed, index 1 becomes the
                        // empty row.
                        TreeViewItem focusElement = itemTrenViev.ItemContainerGenerator.ContainerFromIndex(viewModelItem.Index) as TreeViewItem;

                        this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
                        {
                            try
                            {
                                focusElement.Focus();
                            }
                            catch (Exception)
                            {
                            }
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// On click by arrows, moved for other item in list.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void textBoxItemMasks_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && e.Key == Key.Tab)
                {
                    ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);
                    // Tab inside the last list is not handled here and is left to the host; inside
                    // an earlier list it jumps to the next list header.
                    if (viewModelItem.ParentViewModel.IndexProperty < this.namePropertes.Length - 1)
                    {
                        TreeViewItem nextTreeViewItem = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.ParentViewModel.IndexProperty + 1) as TreeViewItem;
                        nextTreeViewItem.Focus();
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Down || e.Key == Key.Return)
                {
                    ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);
                    // Down or Return moves to the next row; from the last row of the first list it
                    // moves to the second list header.
                    if (viewModelItem.Index < viewModelItem.ParentViewModel.Options.Count - 1)
                    {
                        this.NextTextBox(viewModelItem, true);
                    }
                    else if (viewModelItem.ParentViewModel.IndexProperty == 0)
                    {
                        //// Перекинуть на следующий элемент TreeView.
                        TreeViewItem nextTreeViewItem = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(1) as TreeViewItem;
                        nextTreeViewItem.Focus();
                        e.Handled = true;
                    }
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && e.Key == Key.Tab)
                {
                    ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);

                    TreeViewItem itemTrenViev = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.ParentViewModel.IndexProperty) as TreeViewItem;
                    itemTrenViev.Focus();
                    e.Handled = true;
                }
                else if (e.Key == Key.Up)
                {
                    ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);
                    if (0 < viewModelItem.Index)
                    {
                        this.NextTextBox(viewModelItem, false);
                    }
                    else
                    {
                        //// Перекинуть на передний элемент TreeView.
                        TreeViewItem nextTreeViewItem = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.ParentViewModel.IndexProperty) as TreeViewItem;
                        nextTreeViewItem.Focus();
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// On click by arrows not execution.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void textBoxItemMasks_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab navigation is done in PreviewKeyDown; the bubbling Tab is marked handled so
            // TreeView does not move focus a second time.
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// On TreeView focused and pressed Shift+Tab button.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void treeViewOptions_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.OriginalSource is TreeViewItem)
                {
                    if (((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && e.Key == Key.Tab))
                    {
                        TreeViewItem viewItem = e.OriginalSource as TreeViewItem;

                        if (viewItem != null)
                        {
                            ViewModelOptionsPageDontCheckFiles idItem = viewItem.Header as ViewModelOptionsPageDontCheckFiles;
                            if (idItem != null && 0 < idItem.IndexProperty)
                            {
                                viewItem = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(idItem.IndexProperty - 1) as TreeViewItem;
                                viewItem.Focus();
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// On TreeView focused and pressed Tab button.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void treeViewOptions_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && e.Key == Key.Tab)
                {
                    TreeViewItem viewItem = e.OriginalSource as TreeViewItem;

                    if (viewItem != null)
                    {
                        ViewModelOptionsPageDontCheckFiles idItem = viewItem.Header as ViewModelOptionsPageDontCheckFiles;
                        if (idItem != null && idItem.IndexProperty < this.namePropertes.Length - 1)
                        {
                            viewItem = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(idItem.IndexProperty + 1) as TreeViewItem;
                            viewItem.Focus();
                            e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Move next or current item in list.
        /// </summary>
        /// <param name="currentViewModelItem">
        /// Selected in TreeView <see cref="ViewModelItemOptionsPageDontCheckFiles"/> object.
        /// </param>
        /// <param name="isDown">
        /// true - down, false - up.
        /// </param>
        private void NextTextBox(ViewModelItemOptionsPageDontCheckFiles currentViewModelItem, bool isDown)
        {
            // Drops key repeats while a move is still pending: the lock is taken here and released
            // only inside the queued callback, so at most one focus move per row list is in
            // flight.
            if (!Monitor.IsEntered(lockKeyPool))
            {
                // Monitor is thread-affine; Enter and the Exit in the dispatcher callback both run
                // on the UI thread, which is what lets this pair balance.
                Monitor.Enter(lockKeyPool);
                TreeViewItem itemTrenViev = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(currentViewModelItem.ParentViewModel.IndexProperty) as TreeViewItem;
                TreeViewItem nextListItem = itemTrenViev.ItemContainerGenerator.ContainerFromIndex(currentViewModelItem.Index + (isDown ? 1 : -1)) as TreeViewItem;
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
                {
                    try
                    {
                        nextListItem.Focus();
                    }
                    catch (Exception)
                    {
                    }

                    // Runs after the focus attempt even if it threw, so a failed move never leaves
                    // navigation blocked.
                    Monitor.Exit(lockKeyPool);
                }));
            }
        }

        /// <summary>
        /// Устанавливает секцию и описание.
        /// </summary>
        /// <param name="sender">
        /// Параметр sender.
        /// </param>
        /// <param name="e">
        /// Параметр e.
        /// </param>
        /// <param name="text">
        /// Описание.
        /// </param>
        private void SetFooterText(object sender, RoutedEventArgs e, string text)
        {
            // Marks the event handled so the footer text set here is not replaced by outer
            // handlers.
            e.Handled = true;
            TextBox currentTextBox = sender as TextBox;
            this.SetFooter(text, currentTextBox);
        }

        /// <summary>
        /// Возвращает модель элемента, к которому относится элемент управления.
        /// </summary>
        /// <param name="sender">
        /// Sender объект.
        /// </param>
        /// <returns>
        /// <see cref="ViewModelItemOptionsPageDontCheckFiles"/> объект.
        /// </returns>
        private static ViewModelItemOptionsPageDontCheckFiles GetViewModel(object sender)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            // Climbs logical parents until the row Grid whose Tag is the row view model; a sender
            // outside such a grid ends in a null dereference.
            while (frameworkElement as Grid == null)
            {
                frameworkElement = frameworkElement.Parent as FrameworkElement;
            }

            return (frameworkElement as Grid).Tag as ViewModelItemOptionsPageDontCheckFiles;
        }

        /// <summary>
        /// Создаёт пустую строку <see cref="ViewModelItemOptionsPageDontCheckFiles"/>.
        /// </summary>
        /// <param name="options">
        /// Массив значений свойства.
        /// </param>
        /// <param name="viewModel">
        /// Данные типа сообщяий.
        /// </param>
        /// <returns>
        /// Новый пустые <see cref="ViewModelItemOptionsPageDontCheckFiles"/> объект.
        /// </returns>
        private ViewModelItemOptionsPageDontCheckFiles GetEmptyRow(string[] options, ViewModelOptionsPageDontCheckFiles viewModel)
        {
            // The new row takes index options.Length, one past the last saved value, matching its
            // place at the end of Options.
            var viewModelItem = new ViewModelItemOptionsPageDontCheckFiles(viewModel, options, options.Length);
            viewModelItem.OnAddNewItemMasks += this.AddNewItemMasks;
            viewModelItem.IsNewRow = true;

            return viewModelItem;
        }

        /// <summary>
        /// Возвращает информацию о типе.
        /// </summary>
        /// <param name="indexProperty">
        /// Индекс запрашиваемого свойства.
        /// </param>
        /// <returns>
        /// Объект <see cref="PropertyInfo"/>.
        /// </returns>
        private PropertyInfo GetPropertyOptionsPage(int indexProperty)
        {
            return typeof(OptionsPageDontCheckFiles).GetProperty(this.namePropertes[indexProperty]);
        }

        /// <summary>
        /// On click by mouse in TextBox if not focused. Set focused TextBox;.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void textBoxItemMasks_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                if (!textBox.IsFocused)
                {
                    ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);

                    TreeViewItem itemTrenViev = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.ParentViewModel.IndexProperty) as TreeViewItem;
                    TreeViewItem getFrame = itemTrenViev.ItemContainerGenerator.ContainerFromIndex(viewModelItem.Index) as TreeViewItem;
                    // A mouse click should leave the caret at the click point, so the end-of-text
                    // move in currentElemetn_GotFocus is suppressed for this one focus.
                    this.IsMoveCursor = false;
                    getFrame.Focus();
                }
            }
        }

        /// <summary>
        /// On TextBox loaded.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void textBoxItemMasks_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox currnentTextBox = sender as TextBox;

            Binding bind = new Binding();
            ViewModelItemOptionsPageDontCheckFiles cuttentItem = GetViewModel(currnentTextBox);
            bind.Source = cuttentItem;
            bind.Path = new PropertyPath("Value");
            // PropertyChanged pushes each keystroke into Value right away, which is what lets
            // typing in the new row append it at once.
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            // File-name lists and path lists are validated by different rules; IsNewRow is passed
            // on because the new row is validated differently.
            if (cuttentItem.IsFileName)
            {
                bind.ValidationRules.Add(new ValidiationFileNameMasks(cuttentItem.IsNewRow));
            }
            else
            {
                bind.ValidationRules.Add(new ValidiationPathMasks(cuttentItem.IsNewRow));
            }

            BindingOperations.SetBinding(currnentTextBox, TextBox.TextProperty, bind);

            ViewModelItemOptionsPageDontCheckFiles itemId = GetViewModel(sender);

            TreeViewItem tr = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(itemId.ParentViewModel.IndexProperty) as TreeViewItem;
            TreeViewItem getFrame = tr.ItemContainerGenerator.ContainerFromIndex(itemId.Index) as TreeViewItem;
            // Subscribes focus on the row container so keyboard moves onto a row end in its text
            // box.
            getFrame.GotFocus += this.currentElemetn_GotFocus;
        }

        /// <summary>
        /// On element item got focus.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void currentElemetn_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                //// If element TreeViewItem for next target focused.
                TreeViewItem viewItem = e.OriginalSource as TreeViewItem;
                if (viewItem != null)
                {
                    ViewModelItemOptionsPageDontCheckFiles viewModelItem = viewItem.Header as ViewModelItemOptionsPageDontCheckFiles;
                    if (viewModelItem != null)
                    {
                        TreeViewItem itemTrenViev = this.treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.ParentViewModel.IndexProperty) as TreeViewItem;
                        TreeViewItem getFrame = itemTrenViev.ItemContainerGenerator.ContainerFromIndex(viewModelItem.Index) as TreeViewItem;

                        // Focus arrives on the TreeViewItem container, not the editor, so the
                        // TextBox is dug out of the header part and focused at ContextIdle, after
                        // layout has settled.
                        ContentPresenter contentPresenter = getFrame.Template.FindName("PART_Header", (FrameworkElement)getFrame) as ContentPresenter;
                        if (contentPresenter != null)
                        {
                            // Walks the row template: the header presenter's first visual child is
                            // the Border, whose child is the Grid whose Tag carries the row view
                            // model.
                            Grid nameGrid = (VisualTreeHelper.GetChild(contentPresenter, 0) as Border).Child as Grid;
                            // Cast<TextBox>() throws if the grid holds any non-TextBox child; in
                            // this template it also holds the two buttons, so this line relies on
                            // the surrounding catch.
                            TextBox currentTextBox = nameGrid.Children.Cast<TextBox>().First();
                            if (currentTextBox != null)
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
                                {
                                    currentTextBox.Focus();
                                    if (this.IsMoveCursor)
                                    {
                                        currentTextBox.Select(currentTextBox.Text.Length, currentTextBox.Text.Length);
                                    }

                                    // Reset to true after each focus so only the one focus that
                                    // follows a mouse click keeps the caret where the user
                                    // clicked; keyboard moves put it at the end.
                                    this.IsMoveCursor = true;
                                }));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }
    }
}
