/*
 * Edits two string-array settings of the options page as a two-level WPF tree. Each group node
 * stands for one property, found by reflection through its position in namePropertes, and its
 * child rows wrap the stored masks plus one trailing empty row for adding new entries. Opening the
 * page rebuilds the tree from the properties; typing into the empty row, deleting a row or leaving
 * a row empty writes the property back and rebuilds that group's rows. Focus moves between group
 * headers, rows and each row's TextBox mostly through dispatcher calls at ContextIdle, and the
 * IsLoadPage, IsClosePage and IsMoveCursor flags carry state between handlers.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading;
using BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles;

namespace BelraVex.ObmeRix.UI.OptionsPages {
    /// <summary>
    /// Логика взаимодействия для DontCheckFilesControl.xaml
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class DontCheckFilesControl : System.Windows.Controls.UserControl {
        /// <summary>
        /// Settings page that owns the edited properties. It is read and written only through
        /// reflection, by the property names in namePropertes, and its PreviewOpenPage and
        /// PreviewClosePage events drive the IsLoadPage and IsClosePage flags.
        /// </summary>
        private OptionsPageDontCheckFiles _optionsPage;

        /// <summary>
        /// Static, so one lock object is shared by every instance of this control. NextTextBox uses
        /// it as a re-entrancy guard on the UI thread: it is held from the moment a row-to-row
        /// focus move is queued until the queued action runs, so further Up or Down presses in that
        /// window are ignored.
        /// </summary>
        static object lockKeyPool = new object();

        /// <summary>
        /// Ключ требуется для того чтобы событие GotFocus - перемещало курсор в конец TextBox только при выполнении определённых условий
        /// </summary>
        bool IsMoveCursor {
            // Read in currentElemetn_GotFocus: when true, the caret is put at the end of the
            // TextBox text. textBoxItemMasks_PreviewMouseDown clears it before a mouse-driven
            // focus, and the deferred focus action sets it back to true. It starts false, so the
            // first forwarded focus does not move the caret.
            get;
            set;
        }

        /// <summary>
        /// Ключ требуется для того, чтобы предотвратить обработку событий при инициализации параметров
        /// </summary>
        bool IsLoadPage {
            // True from PreviewOpenPage until a one-second timer clears it. While it is true,
            // TextBox_TextChanged does not rewrite the footer, so the text assigned while the tree
            // is being filled does not replace the description.
            get;
            set;
        }

        /// <summary>
        /// Ключ требуется для того, чтобы предотвратить обработку событий при закрытии окна настроек
        /// </summary>
        bool IsClosePage {
            // Set by PreviewClosePage and cleared again on PreviewOpenPage. The lost-focus
            // handlers check it so that empty rows are not removed, and the properties are not
            // rewritten, while the settings window is closing.
            get;
            set;
        }

        /// <summary>
        /// Названия свойств в OptionsPageDontCheckFiles, данный список добавлен, чтобы сделать доступ по индексу вместо по имени
        /// </summary>
        string[] namePropertes = new string[] {
            "FileNameMasks",
            "PathMasks"
        };

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="parentPage">Экземпляр класса, отображаемого в окне опций Tools - EVBENOR-Studio - ОПЦИИ</param>
        public DontCheckFilesControl(OptionsPageDontCheckFiles parentPage) {
            // The two Helper handlers are attached to the whole control, so they see every key and
            // mouse press before any child element does.
            InitializeComponent();
            this.PreviewKeyDown += Helper.currentUserControl_PreviewKeyDown;
            this.PreviewMouseDown += Helper.currentUserControl_PreviewMouseDown;
            _optionsPage = parentPage;
            // The control subscribes to the page's events once, here, and reacts to every later
            // open and close of the page, not just the first.
            _optionsPage.PreviewOpenPage += OptionsPageDontCheckFiles_PreviewOpenPage;
            _optionsPage.PreviewClosePage += OptionsPageDontCheckFiles_PreviewClosePage;
        }

        #region Методы обработки событий
        /// <summary>
        /// Обработка события OptionsPageDontCheckFiles.PreviewOpenPage
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void OptionsPageDontCheckFiles_PreviewOpenPage(object sender, System.EventArgs e) {
            // IsLoadPage is raised before the reload so that the TextChanged events fired while
            // rows are created and bound are ignored by TextBox_TextChanged.
            IsLoadPage = true;
            IsClosePage = false;

            // The whole tree is rebuilt from the current property values each time the page opens,
            // so edits that were not written back are dropped.
            this.ReloadLoadAllItemsToProperties();

            // Выполняет действие на tread pool (переводим IsLoadPage в значение false)
            new System.Threading.Timer(delayTimerData => {
                // Возвращаемся в поток пользовательского интерфейса
                this.Dispatcher.BeginInvoke(new System.Action(() => {
                    // Runs on the UI thread about one second after the page opens, because
                    // Change(1000, 0) fires the timer once with no repeat. The Timer constructor
                    // that takes only a callback passes the timer itself as the state argument,
                    // which is why the callback can cast that argument and dispose the timer.
                    IsLoadPage = false;
                }));
                ((System.Threading.Timer)delayTimerData).Dispose();
            }).Change(1000, 0);
        }

        /// <summary>
        /// Обработка события OptionsPageDontCheckFiles.PreviewClosePage
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void OptionsPageDontCheckFiles_PreviewClosePage(object sender, System.EventArgs e) {
            // Only the flag is set here. The tree is left as it is, and the lost-focus handlers
            // check the flag.
            IsClosePage = true;
        }

        /// <summary>
        /// Обработка события UserControl.Loaded
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void DontCheckFilesControl_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // Bundles the three callbacks this control supplies and hands them to
            // Helper.InitializeUserControlForOptionsWindowsVisualStudio. Combining with the
            // field's current value yields just the new handler when the field is still null.
            CallbacksReceiveEvents callbacksReceiveEvents = new CallbacksReceiveEvents();
            callbacksReceiveEvents.GotFocuse =
                (CallbacksReceiveEvents.OnGotFocuse)System.Delegate.Combine(
                    callbacksReceiveEvents.GotFocuse,
                    new CallbacksReceiveEvents.OnGotFocuse(CallbacksReceiveEvents_GotFocuse));
            callbacksReceiveEvents.KeyTab =
                (CallbacksReceiveEvents.OnKeyTab)System.Delegate.Combine(
                    callbacksReceiveEvents.KeyTab,
                    new CallbacksReceiveEvents.OnKeyTab(CallbacksReceiveEvents_KeyTab));
            callbacksReceiveEvents.KillFocuse =
                (CallbacksReceiveEvents.OnGotKillFocus)System.Delegate.Combine(
                    callbacksReceiveEvents.KillFocuse,
                    new CallbacksReceiveEvents.OnGotKillFocus(CallbacksReceiveEvents_KillFocuse));

            Helper.InitializeUserControlForOptionsWindowsVisualStudio(
                sender as System.Windows.Controls.UserControl,
                callbacksReceiveEvents);
        }

        /// <summary>
        /// Метод обрабатывающий потерю фокуса
        /// </summary>
        private bool CallbacksReceiveEvents_KillFocuse() {
            // When focus leaves while a row's TextBox is focused and empty, that row is removed.
            // The LostFocus handler is detached first so it does not remove the same row a second
            // time. Focus is not moved to a neighbour here, because focus is leaving the control.
            if (IsClosePage == false) {
                System.Windows.Controls.TextBox editTextBox =
                    System.Windows.Input.Keyboard.FocusedElement as System.Windows.Controls.TextBox;
                if (editTextBox != null && editTextBox.Text == string.Empty) {
                    editTextBox.LostFocus -= TextBoxItemMasks_LostFocus;
                    RemoveOption(editTextBox, false);
                }
            }
            // Returns false in every case; the return value is consumed by Helper.
            return false;
        }

        /// <summary>
        /// Метод обрабатывающий получение фокуса
        /// </summary>
        /// <param name="afterMouseDown">Был предварительно нажат mouse butto</param>
        private bool CallbacksReceiveEvents_GotFocuse(bool afterMouseDown) {
            // Applies only when focus did not arrive through a mouse press, as with keyboard entry
            // into the page. The first group header, index 0, is focused once the containers
            // exist; if the container has not been generated, nothing is focused.
            if (afterMouseDown == false) {
                this.Dispatcher.BeginInvoke(
                   System.Windows.Threading.DispatcherPriority.ContextIdle,
                   new System.Action(() => {
                       System.Windows.Controls.TreeViewItem treeViewItem =
                           treeViewOptions.ItemContainerGenerator.ContainerFromIndex(0) as System.Windows.Controls.TreeViewItem;
                       if (treeViewItem != null) {
                           treeViewItem.Focus();
                       }
                   }));
            }
            return true;
        }

        /// <summary>
        /// Метод обрабатывающий нажатие клавиши Tab в событии PreviewKeyDown
        /// </summary>
        private bool CallbacksReceiveEvents_KeyTab() {
            // Returns false only at the edges of the tree and true otherwise, including after an
            // exception. For a selected row, Tab without Shift in the last group is an edge. For a
            // selected group header, Shift+Tab on index 0 and Tab on the last index are edges.
            // With two properties the last index is 1.
            try {
                ViewModelItemOptionsPageDontCheckFiles viewModelItemOptionsPageDontCheckFiles =
                    treeViewOptions.SelectedItem as ViewModelItemOptionsPageDontCheckFiles;
                if (viewModelItemOptionsPageDontCheckFiles != null) {
                    if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) == 0 &&
                        viewModelItemOptionsPageDontCheckFiles.ParentViewModel.IndexProperty == namePropertes.Length - 1) {
                        return false;
                    }
                } else {
                    ViewModelOptionsPageDontCheckFiles viewModelParent =
                        treeViewOptions.SelectedItem as ViewModelOptionsPageDontCheckFiles;
                    if (viewModelParent != null) {
                        if ((((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0) &&
                             viewModelParent.IndexProperty == 0) ||
                            (((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) == 0) &&
                             viewModelParent.IndexProperty == namePropertes.Length - 1)) {
                            return false;
                        }
                    }
                }
            } catch (System.Exception e) {
                BelraVex.ObmeRix.Utility.ProcessInternalError(e);
            }
            return true;
        }

        /// <summary>
        /// Загружает записи из свойств страницы настроек и отображает их в дереве
        /// </summary>
        private void ReloadLoadAllItemsToProperties() {
            // Builds one group view model per entry of namePropertes, in order, so a group's
            // IndexProperty equals its position in the tree and in namePropertes.
            System.Collections.Generic.List<ViewModelOptionsPageDontCheckFiles> viewModels = new System.Collections.Generic.List<ViewModelOptionsPageDontCheckFiles>();
            for (int indexProperty = 0; indexProperty < namePropertes.Length; indexProperty++) {
                System.Reflection.PropertyInfo propertyInfo = GetPropertyOptionsPage(indexProperty);
                // The property value is expected to be a string[]; each element becomes one row.
                string[] options = propertyInfo.GetValue(_optionsPage, null) as string[];
                ViewModelOptionsPageDontCheckFiles viewModel = new ViewModelOptionsPageDontCheckFiles(indexProperty);
                viewModel.Header = namePropertes[indexProperty];
                DontCheckFilesOptionsAttribute optionsAttribute = Helper.GetAttribute<DontCheckFilesOptionsAttribute>(propertyInfo);
                // Without the attribute, the folder-browse button is collapsed.
                viewModel.IsVisibleButtonExplorer = optionsAttribute == null ? System.Windows.Visibility.Collapsed : optionsAttribute.VisibilityButtonExplorer;
                viewModel.IsFileName = optionsAttribute.TypeDataProperty == DontCheckFilesOptionsAttribute.TypeData.FileName;
                // Example: if FileNameMasks holds two masks, rows get Index 0 and 1 and are not
                // new rows. GetEmptyRow then adds a third row with Index 2 and IsNewRow true. The
                // empty row is therefore always the last entry in Options.
                viewModel.Options = this.ConvertItemToViewModel(viewModel, options);
                viewModel.Options.Add(this.GetEmptyRow(options, viewModel));
                viewModels.Add(viewModel);
            }

            // Setting ItemsSource replaces every group, so containers made for the previous tree
            // are discarded.
            treeViewOptions.ItemsSource = viewModels;

            // Containers for the new items are not generated yet at this point. Expanding is
            // therefore deferred to ContextIdle, when ContainerFromIndex can return them.
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                new System.Action(() => {
                    for (int indexProperty = 0; indexProperty < namePropertes.Length; indexProperty++) {
                        System.Windows.Controls.TreeViewItem treeViewItem =
                            treeViewOptions.ItemContainerGenerator.ContainerFromIndex(indexProperty) as System.Windows.Controls.TreeViewItem;
                        treeViewItem.IsExpanded = true;
                    }
                }));
        }

        /// <summary>
        /// Обработка события TreeView.SelectedItemChanged
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void TreeViewOptions_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e) {
            try {
                // Only group headers update the description here. For a selected row, the cast
                // gives null and nothing changes; the TextBox focus handlers set the footer
                // instead.
                ViewModelOptionsPageDontCheckFiles viewModelItem = e.NewValue as ViewModelOptionsPageDontCheckFiles;
                if (viewModelItem != null) {
                    System.Reflection.PropertyInfo propertyInfo = typeof(OptionsPageDontCheckFiles).GetProperty(namePropertes[viewModelItem.IndexProperty]);
                    ShowDescriptionProperty(propertyInfo);
                }
            } catch (System.Exception ex) {
                ObmeRix.Utility.ProcessInternalError(ex);
            }
        }
        #endregion

        #region Дополнительные методы
        /// <summary>
        /// Создаёт список записей модели представления из массива
        /// </summary>
        /// <param name="viewModel">Модель представления, к которой относятся записи</param>
        /// <param name="items">Записи</param>
        private System.Collections.Generic.List<ViewModelItemOptionsPageDontCheckFiles> ConvertItemToViewModel(ViewModelOptionsPageDontCheckFiles viewModel, string[] items) {
            // Each row stores the whole array and its own position in it. The positions 0 to
            // Length-1 match the order of Options, which RemoveOption and the focus code rely on
            // when they use Index as a container index.
            System.Collections.Generic.List<ViewModelItemOptionsPageDontCheckFiles> list = new System.Collections.Generic.List<ViewModelItemOptionsPageDontCheckFiles>();
            for (int index = 0; index < items.Length; index++) {
                ViewModelItemOptionsPageDontCheckFiles viewModelItem = new ViewModelItemOptionsPageDontCheckFiles(viewModel, items, index);
                viewModelItem.IsNewRow = false;
                list.Add(viewModelItem);
            }

            return list;
        }

        /// <summary>
        /// Отображает информацию о выбранном свойстве
        /// </summary>
        /// <param name="propertyInfo">Содержит метаданные свойства, для отображения атрибутов</param>
        private void ShowDescriptionProperty(System.Reflection.PropertyInfo propertyInfo) {
            // The footer header shows the property name, and the body shows its
            // DescriptionAttribute text, or an empty string when the attribute is missing.
            this.headerDescription.Text = propertyInfo.Name;
            DescriptionAttribute descriptionAttribute = ObmeRix.Helper.GetAttribute<DescriptionAttribute>(propertyInfo);
            if (descriptionAttribute != null) {
                this.bodyDescription.Text = descriptionAttribute.Description;
            } else {
                this.bodyDescription.Text = "";
            }
        }

        /// <summary>
        /// Обработка события Button.Click для кнопки [Explorer]
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void Button_OpenExplorerFolder(object sender, System.Windows.RoutedEventArgs e) {
            try {
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                System.Windows.Forms.DialogResult dialogResult = folderBrowserDialog.ShowDialog();
                if (dialogResult == System.Windows.Forms.DialogResult.OK) {
                    // The chosen path goes into the row's Value. Cancelling the dialog leaves the
                    // row unchanged.
                    ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                    viemModelItem.Value = folderBrowserDialog.SelectedPath;
                }
            } catch (System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Обработка события TextBox.GotFocus
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void TextBoxItemMasks_GotFocus(object sender, System.Windows.RoutedEventArgs e) {
            try {
                ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                // Focusing a row's TextBox shows the group name as the footer header and the row's
                // current text as the body.
                SetFooterText(sender, e, viemModelItem.ParentViewModel.Header);
            } catch (System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Обработка события TextBox.LostFocus
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void TextBoxItemMasks_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.TextBox currentTextBox = sender as System.Windows.Controls.TextBox;
            // Rows emptied by the user are deleted when the TextBox loses focus, and focus then
            // moves to the row now at the same position. RemoveOption itself skips the trailing
            // new row, so leaving that row empty changes nothing.
            if (currentTextBox != null && IsClosePage == false && currentTextBox.Text == string.Empty) {
                RemoveOption(sender, true);
            }
        }

        /// <summary>
        /// Обработка события TextBox.TextChanged
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            try {
                // Apart from the first second after opening, each text change shows the new text
                // in the footer body.
                if (IsLoadPage == false) {
                    ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                    SetFooterText(sender, e, viemModelItem.ParentViewModel.Header);
                }
            } catch (System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Задержка перед вызовом события TextBox.TextChanged, предотвращает преждевременное добавления новых записей
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void TextBox_DelayTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            try {
                ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                // OnAddNewItemMasks is set only by GetEmptyRow, so only typing into a group's
                // trailing empty row leads to AddNewItemMasks. Clearing that row's text does not.
                if (viemModelItem.OnAddNewItemMasks != null && string.IsNullOrEmpty(viemModelItem.Value) == false) {
                    viemModelItem.OnAddNewItemMasks.Invoke(sender, e);
                }
            } catch (System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Обработка события TextBox.TextChanged для последнего TextBox, здесь происходит добавление новых записей
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void AddNewItemMasks(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            try {
                ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                ViewModelOptionsPageDontCheckFiles viewModelParent = viemModelItem.ParentViewModel;

                // Writes every non-empty row value, including the text just typed into the empty
                // row, back to the page property.
                System.Reflection.PropertyInfo proprtyInfo = GetPropertyOptionsPage(viewModelParent.IndexProperty);
                proprtyInfo.SetValue(
                    _optionsPage,
                    (from o in viewModelParent.Options
                     where (string.IsNullOrEmpty(o.Value) == false)
                     select o.Value).ToArray(), null);

                // Rebuilds the rows from the stored array, so indexes are renumbered and a fresh
                // empty row is appended. Example: two stored masks plus typed text give three
                // values; options then holds rows 0 to 2 plus an empty row at 3.
                System.Collections.Generic.List<ViewModelItemOptionsPageDontCheckFiles> options = this.ConvertItemToViewModel(viewModelParent, (string[])proprtyInfo.GetValue(_optionsPage, null));
                options.Add(this.GetEmptyRow((string[])proprtyInfo.GetValue(_optionsPage, null), viewModelParent));
                viewModelParent.Options = options;
                // Clears the value of the row that was typed into. The new text now lives in the
                // row rebuilt from the stored array.
                viemModelItem.Value = string.Empty;

                System.Windows.Controls.TreeViewItem treeViewItemParent =
                    treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelParent.IndexProperty) as System.Windows.Controls.TreeViewItem;

                // options.Count - 2 is the row just before the new empty row, which is the entry
                // just added; focus is moved to it once the dispatcher is idle.
                System.Windows.Controls.TreeViewItem treeViewItemLast =
                    treeViewItemParent.ItemContainerGenerator.ContainerFromIndex(options.Count - 2) as System.Windows.Controls.TreeViewItem;

                this.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.ContextIdle,
                    new System.Action(() => {
                        try {
                            // The container may not exist at that moment, so a failed focus is
                            // ignored.
                            treeViewItemLast.Focus();
                        } catch (System.Exception) {}
                    }));
            } catch (System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Отображает описание в футере
        /// </summary>
        /// <param name="text">Заголовок описания</param>
        /// <param name="currentTextBox">Компонет TextBox в котром происходит событие</param>
        private void SetFooter(string text, System.Windows.Controls.TextBox currentTextBox) {
            this.headerDescription.Text = text;
            // The body shows the TextBox's current text, not the property description.
            this.bodyDescription.Text = currentTextBox.Text;
        }

        /// <summary>
        /// Обработка события Button.Click для кнопки [Delete]
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void ButtonDeleteItemMasks_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Deletes the row that owns the clicked button and moves focus to the row now at the
            // same position.
            RemoveOption(sender, true);
        }

        /// <summary>
        /// Удаляет запись и связанные строковые интерфейсы
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="isSetFocusedNextElement">Переключать фокус на следующую запись после удаления текущей?</param>
        private void RemoveOption(object sender, bool isSetFocusedNextElement) {
            try {
                ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                // The trailing new row is never removed, so deleting or emptying it does nothing.
                if (viemModelItem.IsNewRow == false) {
                    ViewModelOptionsPageDontCheckFiles viewModelParent = viemModelItem.ParentViewModel;
                    // The row is removed first, then the trailing empty row, which is now last.
                    // The remaining rows are exactly the stored values, which are written back in
                    // full. Example: rows a, b, c and the empty row; deleting b leaves a, c
                    // written to the property.
                    viemModelItem.ParentViewModel.Options.RemoveAt(viemModelItem.Index);
                    viemModelItem.ParentViewModel.Options.RemoveAt(viemModelItem.ParentViewModel.Options.Count - 1);

                    System.Reflection.PropertyInfo proprtyInfo = GetPropertyOptionsPage(viewModelParent.IndexProperty);
                    proprtyInfo.SetValue(
                        _optionsPage,
                        (from o in viewModelParent.Options select o.Value).ToArray(),
                        null);

                    // With refocus, the rows are rebuilt and renumbered with a new empty row, and
                    // focus goes to whichever row now has the deleted row's index. That is the
                    // next row, or the empty row if the last value was deleted.
                    if (isSetFocusedNextElement) {
                        System.Collections.Generic.List<ViewModelItemOptionsPageDontCheckFiles> options = this.ConvertItemToViewModel(viewModelParent, (string[])proprtyInfo.GetValue(_optionsPage, null));
                        options.Add(this.GetEmptyRow((string[])proprtyInfo.GetValue(_optionsPage, null), viewModelParent));
                        viewModelParent.Options = options;

                        System.Windows.Controls.TreeViewItem treeViewItemParent =
                            treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viemModelItem.ParentViewModel.IndexProperty) as System.Windows.Controls.TreeViewItem;

                        System.Windows.Controls.TreeViewItem treeViewItemCurrent =
                            treeViewItemParent.ItemContainerGenerator.ContainerFromIndex(viemModelItem.Index) as System.Windows.Controls.TreeViewItem;

                        this.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            new System.Action(() => {
                                try {
                                    treeViewItemCurrent.Focus();
                                } catch (System.Exception) {}
                            }));
                    }
                }
            } catch (System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Обработка события TextBox.PreviewKeyDown для текущего TextBox в содержании TreeViewItem
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void textBoxItemMasks_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            try {
                // Tab without Shift in any group but the last jumps to the next group's header. In
                // the last group the key is left unhandled.
                if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) == 0 && e.Key == System.Windows.Input.Key.Tab) {
                    ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                    if (viemModelItem.ParentViewModel.IndexProperty < (namePropertes.Length - 1)) {
                        System.Windows.Controls.TreeViewItem treeViewItem =
                            treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viemModelItem.ParentViewModel.IndexProperty + 1) as System.Windows.Controls.TreeViewItem;
                        treeViewItem.Focus();
                        e.Handled = true;
                    }

                }
                // В Excel сочетаниям клавиш +ENTER, соответствуют стрелка вниз
                else if (e.Key == System.Windows.Input.Key.Down || e.Key == System.Windows.Input.Key.Return) {
                    ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                    // Down or Return moves to the next row while one exists. From the last row,
                    // the empty row, of group 0, focus goes to the header of group 1. From the
                    // last row of group 1 nothing happens.
                    if ((viemModelItem.Index) < (viemModelItem.ParentViewModel.Options.Count - 1)) {
                        NextTextBox(viemModelItem, true);
                    } else if (viemModelItem.ParentViewModel.IndexProperty == 0) {
                        System.Windows.Controls.TreeViewItem treeViewItem =
                            treeViewOptions.ItemContainerGenerator.ContainerFromIndex(1) as System.Windows.Controls.TreeViewItem;
                        treeViewItem.Focus();
                        e.Handled = true;
                    }

                } else if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0 && e.Key == System.Windows.Input.Key.Tab) {
                    ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                    System.Windows.Controls.TreeViewItem treeViewItem =
                        treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viemModelItem.ParentViewModel.IndexProperty) as System.Windows.Controls.TreeViewItem;
                    treeViewItem.Focus();
                    e.Handled = true;

                } else if (e.Key == System.Windows.Input.Key.Up) {
                    ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                    // Up moves to the previous row, and from the first row it goes to the group
                    // header.
                    if (0 < viemModelItem.Index) {
                        NextTextBox(viemModelItem, false);
                    } else {
                        System.Windows.Controls.TreeViewItem treeViewItem =
                            treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viemModelItem.ParentViewModel.IndexProperty) as System.Windows.Controls.TreeViewItem;
                        treeViewItem.Focus();
                        e.Handled = true;
                    }
                }
            }    
            catch(System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Отменятет обработку события TextBox.KeyDown
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void textBoxItemMasks_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Marks Tab as handled when the KeyDown reaches the TextBox, so handlers further up
            // that ignore handled events, such as the tree's KeyDown, do not act on it.
            if (e.Key == System.Windows.Input.Key.Tab) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Обработка события TreeView.PreviewKeyDown
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void treeViewOptions_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            try {
                // Only presses that start on a tree item are handled here, and only group headers
                // pass the Header cast. Shift+Tab on a group header other than the first moves to
                // the previous group header.
                if (e.OriginalSource is System.Windows.Controls.TreeViewItem) {
                    // Обработка shift + tabulation
                    if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0 && e.Key == System.Windows.Input.Key.Tab) {
                        System.Windows.Controls.TreeViewItem treeViewItem = e.OriginalSource as System.Windows.Controls.TreeViewItem;
                        if (treeViewItem != null) {
                            ViewModelOptionsPageDontCheckFiles viewModelItem =
                                treeViewItem.Header as ViewModelOptionsPageDontCheckFiles;
                            if (viewModelItem != null && 0 < viewModelItem.IndexProperty) {
                                treeViewItem =
                                    treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.IndexProperty - 1) as System.Windows.Controls.TreeViewItem;
                                treeViewItem.Focus();
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
            catch(System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Обработка события TreeView.KeyDown
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void treeViewOptions_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            try {
                // Обработка tabulation
                if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) == 0 && e.Key == System.Windows.Input.Key.Tab) {
                    System.Windows.Controls.TreeViewItem treeViewItem = e.OriginalSource as System.Windows.Controls.TreeViewItem;
                    if (treeViewItem != null) {
                        ViewModelOptionsPageDontCheckFiles viewModelItem = treeViewItem.Header as ViewModelOptionsPageDontCheckFiles;
                        if (viewModelItem != null && viewModelItem.IndexProperty < namePropertes.Length - 1) {
                            treeViewItem =
                                treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.IndexProperty + 1) as System.Windows.Controls.TreeViewItem;
                            treeViewItem.Focus();
                            e.Handled = true;
                        }
                    }
                }
            }
            catch(System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Переключение фокуса между записями
        /// </summary>
        /// <param name="currentViewModelItem">Текущий элемент</param>
        /// <param name="isDown">Переключать фокус на следующий? значение true - на следующий, значение false - на предыдущий</param>
        private void NextTextBox(ViewModelItemOptionsPageDontCheckFiles currentViewModelItem, bool isDown) {
            // Monitor.IsEntered is true only on the thread that holds the lock. Because both the
            // check and the release run on the UI thread, a second call before the queued focus
            // has run does nothing.
            if (Monitor.IsEntered(lockKeyPool) == false) {
                Monitor.Enter(lockKeyPool);

                System.Windows.Controls.TreeViewItem treeViewItemParent =
                treeViewOptions.ItemContainerGenerator.ContainerFromIndex(currentViewModelItem.ParentViewModel.IndexProperty) as System.Windows.Controls.TreeViewItem;

                System.Windows.Controls.TreeViewItem treeViewItemNext =
                    treeViewItemParent.ItemContainerGenerator.ContainerFromIndex(currentViewModelItem.Index + (isDown ? 1 : -1)) as System.Windows.Controls.TreeViewItem;

                this.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.ContextIdle,
                    new System.Action(() => {
                        try {
                            treeViewItemNext.Focus();
                        } catch (System.Exception) {}

                        // The lock is released in the same queued action, after the focus attempt,
                        // even if Focus threw.
                        Monitor.Exit(lockKeyPool);
                    }));
            }
        }

        /// <summary>
        /// Устанавливает содержание в нижней части UserControl
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        /// <param name="text">Заголовок описания</param>
        private void SetFooterText(object sender, System.Windows.RoutedEventArgs e, string text) {
            // Marks the routed event as handled before updating the footer.
            e.Handled = true;
            System.Windows.Controls.TextBox currentTextBox = sender as System.Windows.Controls.TextBox;
            SetFooter(text, currentTextBox);
        }

        /// <summary>
        /// Получает полную модель представления, которая вылючает в себя запись
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        private static ViewModelItemOptionsPageDontCheckFiles GetViewModel(object sender) {
            System.Windows.FrameworkElement currentFrameworkElement = sender as System.Windows.FrameworkElement;

            // Walks up the logical parents to the nearest Grid, whose Tag holds the row view
            // model. The caller must sit inside such a Grid; if there is none, the walk reaches a
            // null parent and throws.
            while (currentFrameworkElement is System.Windows.Controls.Grid == false) {
                currentFrameworkElement = currentFrameworkElement.Parent as System.Windows.FrameworkElement;
            }

            System.Windows.Controls.Grid currenDock = currentFrameworkElement as System.Windows.Controls.Grid;

            return currenDock.Tag as ViewModelItemOptionsPageDontCheckFiles;
        }

        /// <summary>
        /// Конструктор "запись" (содержание) для представление TextBox
        /// </summary>
        /// <param name="options">Записи</param>
        /// <param name="viewModel">Модель представления, к которой относится данный элемент</param>
        /// <returns>ViewModelItemOptionsPageDontCheckFiles</returns>
        private ViewModelItemOptionsPageDontCheckFiles GetEmptyRow(string[] options, ViewModelOptionsPageDontCheckFiles viewModel) {
            ViewModelItemOptionsPageDontCheckFiles viewModelItem =
                new ViewModelItemOptionsPageDontCheckFiles(viewModel, options, options.Length);
            viewModelItem.OnAddNewItemMasks =
                (System.Windows.Controls.TextChangedEventHandler)System.Delegate.Combine(
                    viewModelItem.OnAddNewItemMasks,
                    new System.Windows.Controls.TextChangedEventHandler(AddNewItemMasks));
            viewModelItem.IsNewRow = true;
            return viewModelItem;
        }

        /// <summary>
        /// Получает метаданные по индексу (BodyOptions)
        /// </summary>
        /// <param name="indexProperty">Индекс, связанный со свойством</param>
        /// <returns>System.Reflection.PropertyInfo</returns>
        private System.Reflection.PropertyInfo GetPropertyOptionsPage(int indexProperty) {
            // Returns null if the page type has no property of that name; an index outside
            // namePropertes throws.
            return typeof(OptionsPageDontCheckFiles).GetProperty(namePropertes[indexProperty]);
        }

        /// <summary>
        /// Обработка события TextBox.PreviewMouseDown
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void textBoxItemMasks_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            // A click into an unfocused row's TextBox first focuses the row's tree item, with
            // IsMoveCursor cleared so the forwarded focus does not jump the caret to the end.
            if (textBox != null && textBox.IsFocused == false) {
                ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(sender);
                System.Windows.Controls.TreeViewItem treeViewItemParent =
                    treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viemModelItem.ParentViewModel.IndexProperty) as System.Windows.Controls.TreeViewItem;

                System.Windows.Controls.TreeViewItem treeViewItemFocus =
                    treeViewItemParent.ItemContainerGenerator.ContainerFromIndex(viemModelItem.Index) as System.Windows.Controls.TreeViewItem;
                IsMoveCursor = false;
                treeViewItemFocus.Focus();
            }
        }

        /// <summary>
        /// Обработка события TextBox.Loaded для TextBox записей и последней (пустой) записи
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void textBoxItemMasks_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.TextBox currentTextBox = sender as System.Windows.Controls.TextBox;
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            ViewModelItemOptionsPageDontCheckFiles viemModelItem = GetViewModel(currentTextBox);
            // The binding is built in code, so each TextBox is bound to its own row's Value and
            // updates the view model on every keystroke. The validation rule is chosen by
            // IsFileName and also receives IsNewRow.
            binding.Source = viemModelItem;
            binding.Path = new System.Windows.PropertyPath("Value");
            binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            if (viemModelItem.IsFileName) {
                binding.ValidationRules.Add(new BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles.ValidiationFileNameMasks(viemModelItem.IsNewRow));
            } else {
                binding.ValidationRules.Add(new BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles.ValidiationPathMasks(viemModelItem.IsNewRow));
            }
            System.Windows.Data.BindingOperations.SetBinding(currentTextBox, System.Windows.Controls.TextBox.TextProperty, binding);

            ViewModelItemOptionsPageDontCheckFiles viewModelItem = GetViewModel(sender);
            System.Windows.Controls.TreeViewItem treeViewItemParent =
                treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.ParentViewModel.IndexProperty) as System.Windows.Controls.TreeViewItem;

            System.Windows.Controls.TreeViewItem treeViewItemCurrent =
                treeViewItemParent.ItemContainerGenerator.ContainerFromIndex(viewModelItem.Index) as System.Windows.Controls.TreeViewItem;

            // Hooks the row's tree item so that focus landing on the item is passed on to the
            // TextBox inside it.
            treeViewItemCurrent.GotFocus += currentElemetn_GotFocus;
        }

        /// <summary>
        /// Обработка события TreeViewItem.GotFocus
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void currentElemetn_GotFocus(object sender, System.Windows.RoutedEventArgs e) {
            try {
                // Only focus that lands on a row item is forwarded. Group headers fail the Header
                // cast and keep their focus.
                System.Windows.Controls.TreeViewItem treeViewItem = e.OriginalSource as System.Windows.Controls.TreeViewItem;
                if (treeViewItem != null) {
                    ViewModelItemOptionsPageDontCheckFiles viewModelItem = treeViewItem.Header as ViewModelItemOptionsPageDontCheckFiles;
                    if (viewModelItem != null) {
                        System.Windows.Controls.TreeViewItem treeViewItemParent =
                            treeViewOptions.ItemContainerGenerator.ContainerFromIndex(viewModelItem.ParentViewModel.IndexProperty) as System.Windows.Controls.TreeViewItem;

                        System.Windows.Controls.TreeViewItem treeViewItemFocus =
                            treeViewItemParent.ItemContainerGenerator.ContainerFromIndex(viewModelItem.Index) as System.Windows.Controls.TreeViewItem;

                        // Reaches the row's TextBox through the item template: the PART_Header
                        // presenter, its first visual child Border, that Border's Grid, and the
                        // first child of that Grid.
                        System.Windows.Controls.ContentPresenter myContentPresenter =
                            treeViewItemFocus.Template.FindName("PART_Header", treeViewItemFocus) as System.Windows.Controls.ContentPresenter;

                        if (myContentPresenter != null) {
                            System.Windows.Controls.Border myBorder =
                                System.Windows.Media.VisualTreeHelper.GetChild(myContentPresenter, 0) as System.Windows.Controls.Border;
                            System.Windows.Controls.Grid myGrid =
                                myBorder.Child as System.Windows.Controls.Grid;

                            System.Windows.Controls.TextBox currentTextBox =
                                myGrid.Children.Cast<System.Windows.Controls.TextBox>().First();
                            if (currentTextBox != null) {
                                // The TextBox is focused once the dispatcher is idle. The caret
                                // goes to the end only if IsMoveCursor is set, and the flag is
                                // then reset to true for the next focus.
                                this.Dispatcher.BeginInvoke(
                                    System.Windows.Threading.DispatcherPriority.ContextIdle,
                                    new System.Action(() => {
                                        currentTextBox.Focus();
                                        if (IsMoveCursor) {
                                            currentTextBox.Select(currentTextBox.Text.Length, currentTextBox.Text.Length);
                                        }

                                        IsMoveCursor = true;
                                    }));
                            }
                        }
                    }
                }
            } catch (System.Exception ex) {
                Utility.ProcessInternalError(ex);
            }
        }
        #endregion
    }
}
