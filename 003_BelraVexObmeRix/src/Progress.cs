/*
 * Process-wide guard for one running operation. Construction sets the static InProgress flag and
 * throws ObmeRixException if it is already set. Dispose clears the flag, so instances
 * belong in a using block.
 */
using System;

namespace BelraVex.ObmeRix
{
    public sealed class Progress:IDisposable
    {        
        #region COnstructor/Destructor
        static Progress()
        {
        }

        public static volatile bool InProgress = false;

        private static readonly object inProgressLock = new object();

        public
        Progress()
        {            
            lock (inProgressLock)
            {
                if (InProgress)
                {
                    throw new ObmeRixException("Progress was already started!");
                }
                InProgress = true;
            }
        }
        #endregion
       
        public
        void
        Dispose()
        {
            InProgress = false;
        } 
    }

}
