/*
 * Exposes one diagnostic rule as a bindable row. The rule's on/off value lives in a bool property
 * on the owning category's OptionsPage, reached through ErrorProperty, and each change to it makes
 * the owner recompute its status. Visibility is held locally: the search filter sets it, and each
 * change notifies the owner so that the category header can react. Owner and ErrorProperty must
 * both be set before any property is read.
 */
using System;
using System.ComponentModel;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace BelraVex.ObmeRix.UI.OptionsPages
{
    public class DetectableErrorsOption : INotifyPropertyChanged
    {
        #region Public properties

        public DetectableErrorsCategory Owner;
        public System.Reflection.PropertyInfo ErrorProperty;

        public String Caption
        {
            get
            {
                // The caption is the name of the reflected property.
                return ErrorProperty.Name;
            }
        }

        public String Description
        {
            get
            {
                var descriptionFormat = string.Format("No Description for {0} Property!", ErrorProperty.Name);
                // Uses the property's DescriptionAttribute; without one, a placeholder naming the
                // property is returned.
                var attr = Attribute.GetCustomAttribute(ErrorProperty, typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attr == null)
                {
                    return descriptionFormat;
                }

                return attr.Description;
            }
        }

        public bool Enable
        {
            get
            {
                // Not cached; each read goes through reflection to the settings object.
                return (bool)ErrorProperty.GetValue(Owner.OptionsPage, null);
            }
            set
            {
                // The write, the notice and the recomputation of the owner's status happen even
                // when the value is unchanged.
                ErrorProperty.SetValue(Owner.OptionsPage, value, null);
                OnPropertyChanged("Enable");
                Owner.UpdateCategoryStatus();
            }
        }

        #endregion
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion 

        public void UpdateBinding()
        {
            OnPropertyChanged("Enable");
            OnPropertyChanged("Visible");
            return;
        }

        public void ApplySearchCriteria(string criteria)
        {
            // Reading the owner's status can itself hide every error while the disable flag is
            // set.
            if (Owner.CategoryStatus == CategoryStatuses.Disable)
            {
                Visible = false;
                return;
            }

            if (string.IsNullOrEmpty(criteria))
            {
                Visible = true;
                return;
            }

            // Only the caption and description are lowered, so criteria containing capital letters
            // match nothing unless the caller lowers them first.
            Visible = Caption.ToLower().Contains(criteria)
                      || Description.ToLower().Contains(criteria);
        }

        /// <summary>
        /// Rows start out visible.
        /// </summary>
        private bool _isMatch = true;

        public bool Visible
        {
            get { return _isMatch; }
            set
            {
                // Skipping equal values keeps the owner from re-announcing HasVisibleChildren
                // needlessly.
                if (value == _isMatch)
                {
                    return;
                }
                _isMatch = value;
                OnPropertyChanged("Visible");
                Owner.UpdateChildrenVisibility();
            }
        }
    }
}
