/*
 * Keeps one category of detectable errors in step with a settings object that it drives through
 * reflection. A bool "disable analysis" property and each error's Enable property live on
 * OptionsPage, so both must be set before CategoryStatus is read. Choosing a status writes the
 * disable flag and the visibility or on/off state of every error. When an error changes,
 * UpdateCategoryStatus derives Hide, Show or Custom from the count of enabled errors. Subscribers
 * to CategoryStatusChanging can veto a new status, and the combobox then returns to the old one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Windows.Threading;

// ReSharper disable once CheckNamespace
namespace BelraVex.ObmeRix.UI.OptionsPages
{
    public class DetectableErrorsCategory : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// The object whose bool properties hold both the category's disable flag and each error's
        /// on/off value.
        /// </summary>
        public OptionsPageDetectableErrors OptionsPage;
        private PropertyInfo _disableAnalysisProperty;
        /// <summary>
        /// The fixed list of choices offered for a category; its order is the order shown.
        /// </summary>
        static readonly List<CategoryStatuses> _categoryActions;
        private bool _visible = true;
        private bool _expand;
        private bool _enableComboBox = true;
        /// <summary>
        /// Custom is the starting status until UpdateCategoryStatus or the setter replaces it.
        /// </summary>
        private CategoryStatuses _categoryStatus = CategoryStatuses.Custom;
        #endregion

        #region Public properties
        public PropertyInfo DiableAnalysisProperty
        {
            get { return _disableAnalysisProperty; }
            set { _disableAnalysisProperty = value; }
        }
        public bool Expand
        {
            get { return _expand; }
            set
            {
                _expand = value;
                OnPropertyChanged("Expand");
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                OnPropertyChanged("Visible");
            }
        }

        public bool EnableComboBox
        {
            get { return _enableComboBox; }
            set
            {
                _enableComboBox = value;
                OnPropertyChanged("EnableComboBox");
            }
        }

        static DetectableErrorsCategory()
        {
            _categoryActions = new List<CategoryStatuses>();
            _categoryActions.Add(CategoryStatuses.Disable);
            _categoryActions.Add(CategoryStatuses.Custom);
            _categoryActions.Add(CategoryStatuses.Show);
            _categoryActions.Add(CategoryStatuses.Hide);
        }

        /// <summary>
        /// Returns a new array on each call, in the order Disable, Custom, Show, Hide.
        /// </summary>
        public static Array GetCategoryActions()
        {
            return _categoryActions.ToArray();
        }
        #endregion

        #region Public fields

        public string Category { get; set; }

        #endregion

        /// <summary>
        /// Each error's Visible setter notifies this category only when the value actually changes.
        /// </summary>
        private void SetVisibilityForAllErrors(bool enable)
        {
            foreach (var error in Errors)
            {
                error.Visible = enable;
            }
        }

        public bool HasVisibleChildren
        {
            get
            {
                // Computed on every read; an empty Errors collection gives false.
                return Errors.Any(error => error.Visible);
            }
        }

        /// <summary>
        /// Only raises the change notice; bindings then re-read HasVisibleChildren.
        /// </summary>
        public void UpdateChildrenVisibility()
        {
            OnPropertyChanged("HasVisibleChildren");
        }

        /// <summary>
        /// The field first takes the rejected value, and a posted action at ContextIdle priority
        /// restores the original and raises the change notice. This lets the binding see the status
        /// change back after the current input has been handled, so the combobox stops showing the
        /// rejected choice.
        /// </summary>
        private void RevertCategoryChange(CategoryStatuses newStatus, CategoryStatuses originalStatus)
        {
            _categoryStatus = newStatus;

            Action action = () =>
               {
                   // set original status & force UI to update
                   _categoryStatus = originalStatus;
                   OnPropertyChanged("CategoryStatus");
               };
            if (Dispatcher.CurrentDispatcher != null)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(action, DispatcherPriority.ContextIdle, null);

            }
            else
            {
                action();
            }

        }
        /// <summary>Determines the category status depending on current errors
        /// statuses.
        /// </summary>
        public void UpdateCategoryStatus()
        {
            // For example, with three errors of which one is enabled the status is Custom, with
            // none it is Hide, and with all three it is Show. An empty Errors collection gives
            // Hide, because the zero check comes first. Disable is never chosen here, but the
            // getter forces it whenever the disable flag is set.
            var numberOfActiveErrors = Errors.Count(error => error.Enable);

            // none of the errors enabled
            if (numberOfActiveErrors == 0)
            {
                // if all error diagnostics are disabled then _default_ category status
                // is *Hide* 
                _categoryStatus = CategoryStatuses.Hide;
            }

            // all errors enabled
            else if (numberOfActiveErrors == Errors.Count)
            {

                _categoryStatus = CategoryStatuses.Show;
            }
            else 
            {
                    // if some errors are enabled and some aren't - the status is custom
                _categoryStatus = CategoryStatuses.Custom;
            }

            OnPropertyChanged("CategoryStatus");
        }

        /// <summary>Gets or sets category status.
        /// </summary>
        ///
        /// <returns>
        /// Category status.
        /// </returns>
        public CategoryStatuses CategoryStatus
        {
            get
            {
                // Reading the status also acts on it: while the disable flag is set, the status
                // becomes Disable and every error is hidden. Once the flag is cleared, the errors
                // are shown again and the status is derived from them.
                var disabled = (bool)_disableAnalysisProperty.GetValue(OptionsPage, null);

                // so if the analysis is disabled - combobox will display this status
                if (disabled && _categoryStatus != CategoryStatuses.Disable)
                {
                    _categoryStatus = CategoryStatuses.Disable;

                    SetVisibilityForAllErrors(false);
                }
                else if (!disabled && _categoryStatus == CategoryStatuses.Disable)
                {
                    SetVisibilityForAllErrors(true);
                    UpdateCategoryStatus();
                }
                return _categoryStatus;
            }

            set
            {
                try
                {
                    // An equal value raises no event and touches no errors.
                    if (_categoryStatus == value)
                    {
                        return;
                    }

                    var originalStatus = _categoryStatus;

                    // Signal category header list box

                    if (!OnCategoryStatusChanging(value))
                    {
                        // The veto leaves the settings object and the errors unchanged.
                        RevertCategoryChange(value, originalStatus);
                        return;
                    }

                    // set enable for all errors
                    if (value == CategoryStatuses.Disable)
                    {
                        // Disable is applied by setting the disable flag; the errors' on/off
                        // values are kept as they are.
                        _disableAnalysisProperty.SetValue(OptionsPage, true, null);

                        // the property setter may refuse the change, so
                        // check that the value was actually applied
                        if (!(bool)_disableAnalysisProperty.GetValue(OptionsPage, null))
                        {
                            RevertCategoryChange(value, originalStatus);
                            return;
                        }

                        SetVisibilityForAllErrors(false);
                    }
                    else
                    {
                        // For any status other than Disable, analysis is turned back on and every
                        // error becomes visible, whatever search text was applied earlier.
                        if ((bool)_disableAnalysisProperty.GetValue(OptionsPage, null))
                        {
                            _disableAnalysisProperty.SetValue(OptionsPage, false, null);
                        }

                        SetVisibilityForAllErrors(true);
                    }

                    // Custom leaves each error's value alone. Show and Hide switch every error,
                    // and each Enable setter calls UpdateCategoryStatus, which rewrites the status
                    // along the way. For example, Show over three disabled errors passes through
                    // Custom twice before the next line sets the final value.
                    if (value == CategoryStatuses.Hide || value == CategoryStatuses.Show)
                    {
                        var enabled = value == CategoryStatuses.Show;
                        SetEnableabilityForAllErrors(enabled);
                    }

                    _categoryStatus = value;
                    OnPropertyChanged("CategoryStatus");
                }
                catch (Exception exc)
                {
                    // Errors from reflection or from handlers are reported here instead of
                    // reaching the binding; any changes made before the failure stay in place.
                    Utility.ProcessInternalError(exc);
                }
            }
        }

        public ObservableCollection<DetectableErrorsOption> Errors { get; set; }

        /// <summary>
        /// Each assignment writes the option's property and recomputes this category's status.
        /// </summary>
        private void SetEnableabilityForAllErrors(bool enable)
        {
            for (var index = 0; index < Errors.Count; index++)
            {
                Errors[index].Enable = enable;
            }
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised before a new status is applied; a handler cancels the change by setting
        /// CancelCategoryChange.
        /// </summary>
        public event CategoryStatusChangingEventHandler CategoryStatusChanging;

        #endregion

        #region Signal methods
        void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// The arguments carry the current field value and the requested one. With no subscribers,
        /// every change is allowed.
        /// </summary>
        bool OnCategoryStatusChanging(CategoryStatuses newStatus)
        {
            var handler = CategoryStatusChanging;
            if (handler != null)
            {
                var args = new CategoryStatusChangingEventArgs(_categoryStatus, newStatus);
                handler(this, args);

                // signal category changing can be cancelled    
                return !args.CancelCategoryChange;
            }

            return true;
        }
        #endregion 



        /// <summary>
        /// Makes the bindings re-read CategoryStatus, which re-checks the disable flag, and makes
        /// every error re-announce Enable and Visible.
        /// </summary>
        public void UpdateBinding()
        {
            // category status could have changed using actions
            // like specialProjectSettings menu items
            OnPropertyChanged("CategoryStatus");


            for (var index = 0; index < Errors.Count; index++)
            {
                Errors[index].UpdateBinding();
            }
        }
    }
}
