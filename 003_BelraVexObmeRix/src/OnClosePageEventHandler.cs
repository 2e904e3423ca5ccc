using System;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Event handler of OnClosePage event
    /// </summary>
	public delegate void OnClosePageEventHandler(object sender, EventArgs e);
}
