/*
 * Carries the exception raised while working with the suppressed messages collection to event
 * handlers, which read it through SuppressMessageError.
 */
using System;

namespace BelraVex.ObmeRix
{
  #region Event args for SuppressedMessages collection errors

  public class SuppressMessageErrorEventArgs : EventArgs
  {
    private readonly Exception _suppressMessageError;

    public SuppressMessageErrorEventArgs(Exception suppressMessageError)
    {
      _suppressMessageError = suppressMessageError;
    }

    public Exception SuppressMessageError
    {
      get { return _suppressMessageError; }
    }
  }

  #endregion
}
