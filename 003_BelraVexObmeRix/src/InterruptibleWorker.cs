/*
 * Lets BackgroundWorker work be stopped with Abort. OnDoWork records the thread it runs on, and an
 * abort or any other exception marks the run cancelled instead of propagating.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix
{
	[ComVisible(false)]
	public class InterruptibleWorker : BackgroundWorker
	{
		Thread workerThread;

		protected override void OnDoWork(DoWorkEventArgs e)
		{
			workerThread = Thread.CurrentThread;
			try
			{
				base.OnDoWork(e);
			}

			catch (ThreadAbortException)
			{
				e.Cancel = true;

				// Without ResetAbort the abort would be re-raised at the end of this catch block.
				Thread.ResetAbort();
			}

			catch (Exception ex)
			{
				Utility.ProcessInternalError(ex);

				e.Cancel = true;
			}
		}

		private delegate void WorkerCompletedInternalHandler(RunWorkerCompletedEventArgs e);

		public void Abort()
		{
			if (workerThread != null)
			{
				try
				{
					workerThread.Abort();
				}
				catch (ThreadAbortException) { }

				// Have to assume that the thread is dead or aborted or whatever.
				workerThread = null;
			}
		}
	}
}
