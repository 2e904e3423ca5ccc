/*
 * Event data that carries one log path, set by the constructor and exposed only through a
 * read-only property.
 */
using System;

namespace BelraVex.ObmeRix.UI.DynamicErrorList {
  public class LogLoadEventArgs: EventArgs {
    private readonly string _logPath;

    public LogLoadEventArgs(string logPath) {
      _logPath = logPath;
    }

    public String LogPath {
      get { return _logPath; }
    }
  }
}
