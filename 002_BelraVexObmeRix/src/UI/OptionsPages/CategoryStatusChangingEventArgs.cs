/*
 * Carries the current and the requested category status to CategoryStatusChanging handlers and
 * lets them veto the change by setting CancelCategoryChange.
 */
using System;

// ReSharper disable once CheckNamespace
namespace BelraVex.ObmeRix.UI.OptionsPages
{
    public class CategoryStatusChangingEventArgs : EventArgs
    {
        public CategoryStatusChangingEventArgs(CategoryStatuses currentStatus, CategoryStatuses newStatus)
        {
            _currentStatus = currentStatus;
            _newStatus = newStatus;
            CancelCategoryChange = false;
        }
        private readonly CategoryStatuses _newStatus;

        public CategoryStatuses NewStatus
        {
            get { return _newStatus; }
        }

        private readonly CategoryStatuses _currentStatus;

        public CategoryStatuses CurrentStatus
        {
            get { return _currentStatus; }
        }

        /// <summary>
        /// Starts false; when a handler sets it to true, the category keeps its current status.
        /// </summary>
        public bool CancelCategoryChange { get; set; }
    }



}
