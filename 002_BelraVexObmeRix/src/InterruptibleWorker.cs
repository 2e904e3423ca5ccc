/*
 * A BackgroundWorker that can be stopped by force. OnDoWork records its thread, and Abort aborts
 * that thread. The abort is absorbed with ResetAbort, so the run still completes and is marked
 * cancelled. Other exceptions go to Utility.ProcessInternalError and also mark the run cancelled.
 */
using System;
using System.ComponentModel;

namespace BelraVex.ObmeRix
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class InterruptibleWorker : BackgroundWorker
    {
        //protect the runtime invokable completion method
        private delegate void WorkerCompletedInternalHandler(RunWorkerCompletedEventArgs e);

        System.Threading.Thread workerThread;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // The thread is captured before the DoWork handlers run, so Abort can target it.
            this.workerThread = System.Threading.Thread.CurrentThread;

            try
            {
                base.OnDoWork(e);
            }
            catch (System.Threading.ThreadAbortException)
            {
                e.Cancel = true; //We must set Cancel property to true!
                System.Threading.Thread.ResetAbort(); //Prevents ThreadAbortException propagation
            }
            catch (Exception ex)
            {
                // The exception does not reach RunWorkerCompleted as an error; it is reported here
                // instead.
                Utility.ProcessInternalError(ex);
                e.Cancel = true;
            }
            finally
            {
                this.workerThread = null;
            }
        }


        public void Abort()
        {
            if (this.workerThread != null)
            {
                // Aborting the current thread throws at once, so this catch covers Abort being
                // called from the worker itself.
                try { this.workerThread.Abort(); }
                catch (System.Threading.ThreadAbortException) { }

                // Clearing the field makes a second Abort do nothing.
                this.workerThread = null;
            }
        }
    }
}
