namespace BelraVex.ObmeRix.Analyzer.Integration
{
  using System;
  using System.Linq;

  using ObmeRix.CommonTypes;

  /// <summary>
  /// Event handler for an event which is raised by the named pipe when a full
  /// plog is received as a string, the matching source file paths are resolved
  /// and the results are ready to be sent to the IDE components.
  /// </summary>
  internal delegate void FileAnalyzedHandler(object sender, FileAnalyzedEventArgs e);

  /// <summary>
  /// Event handler for an event which is raised once the host IDE instance loads
  /// a project or a solution, when projects, which compose it, are already parsed
  /// and the translation from Visual Studio project items to EVBENOR-Studio file items
  /// is complete.
  /// </summary>
  internal delegate void ProjectOpenedHandler(object sender, EventArgs e);
}
