/*
 * Serializable exception carrying only a message, thrown by Progress on reentry.
 */
using System;


namespace BelraVex.ObmeRix
{
    [Serializable]
    public class ObmeRixException : Exception
    {
        public ObmeRixException(string Message) : base(Message) { }
    }
}
