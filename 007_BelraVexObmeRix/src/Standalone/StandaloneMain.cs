/*
 * Starts the standalone viewer: it reads an optional first argument, either the test-mode switch
 * or a solution path, runs the main form on an STA thread, and hands any escaping exception to the
 * internal error handler.
 */
using System;
using System.Windows.Forms;

namespace BelraVex.ObmeRix.Standalone
{
    using Application = System.Windows.Forms.Application;

	static class StandaloneMain
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] argc)
		{
			try
			{
				string solutionPath = string.Empty;
				if (argc.Length > 0)
				{					
                    string arg = argc[0];
                    // Only the first argument is read, and the switch must match exactly; in test
                    // mode the form gets an empty path.
                    if (arg.Equals("-testmode"))
                    {
                        Utility.GUITestMode = true;
                    }
                    else
                    {
                        solutionPath = argc[0];
                    }					
				}

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				
	            Application.Run(new FormMain(solutionPath));
			}
	        catch (Exception e)
	        {
	            Utility.ProcessInternalError(e);
	        }
		}
	}
}
