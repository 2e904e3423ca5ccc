using System;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Event handler of OnOpenPage event
    /// </summary>
	public delegate void OnOpenPageEventHandler(object sender, EventArgs e);
}
