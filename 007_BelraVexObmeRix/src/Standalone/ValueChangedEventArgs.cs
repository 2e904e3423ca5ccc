/*
 * Carries an old and a new value of type T for change notifications. Both values are set once in
 * the constructor and are read-only afterwards, so handlers cannot alter what other handlers see.
 */
using System;

namespace BelraVex.ObmeRix.Standalone
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            _oldValue = oldValue;
            _newValue = newValue;
        }

        /// <summary>
        /// Gets the original value.
        /// </summary>
        /// <value>The original value.</value>
        public T OldValue { get { return _oldValue; } }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public T NewValue { get { return _newValue; } }

        private readonly T _oldValue;
        private readonly T _newValue;
    }
}
