/*
 * Event-handler signature for project-opened notifications, carrying only base EventArgs.
 */
using System;

namespace BelraVex.ObmeRix.Analyzer.Integration
{
	internal delegate void ProjectOpenedHandler(object sender, EventArgs e);
}
