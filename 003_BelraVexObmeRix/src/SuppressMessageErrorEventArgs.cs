/*
 * Carries to event handlers the exception behind a suppress-message error; the exception is set
 * once in the constructor and then exposed read-only.
 */
using System;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// EventArgs для события SuppressionFileManager.SuppressMessageError
    /// </summary>
    public class SuppressMessageErrorEventArgs : EventArgs
    {
        private readonly Exception _suppressMessageError;

        /// <summary>
        /// Exception
        /// </summary>
        public Exception SuppressMessageError
        {
            get { return _suppressMessageError; }
        }

        /// <summary>
        /// .ctor
        /// </summary>
        public SuppressMessageErrorEventArgs(Exception suppressMessageError)
        {
            // Stored as given, including null.
            _suppressMessageError = suppressMessageError;
        }
    }
}
