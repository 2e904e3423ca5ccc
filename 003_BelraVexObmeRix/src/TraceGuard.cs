/*
 * Writes indented enter and leave traces for functions to a TraceSource whose level follows the
 * user's trace mode. A TraceGuard is created at a function's start in a using block. The
 * constructor logs entry and indents every listener, and Dispose un-indents and logs the exit
 * under the same event id. SetTraceMode attaches or removes a per-process text file listener and
 * sets the shared switch, and other members return at once while that switch is Off. Event ids
 * come from one static counter that wraps to 0 after int.MaxValue.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Trace guard class
    /// </summary>
    public sealed class TraceGuard : IDisposable
    {
        /// <summary>
        /// Global event id; in order to distiguish messages from different processes
        /// </summary>
        public volatile static int GlobalTraceEventID = 0;
        /// <summary>
        /// Default log switch
        /// </summary>
        public volatile static SourceSwitch EVBENORDefaultTraceSwitch = new SourceSwitch("EVBENORTrace_enable", "Off");
        /// <summary>
        /// Default trace source
        /// </summary>
        public volatile static TraceSource EVBENORTrace = new TraceSource("EVBENOR", SourceLevels.Off);
        /// <summary>
        /// Default trace listener removed flag
        /// </summary>
        public volatile static bool DefaultTraceListenerRemoved = false;
        /// <summary>
        /// Trace text file writer
        /// </summary>
        public volatile static TextWriterTraceListener EVBENORTextTracer = null;
        /// <summary>
        /// Current function
        /// </summary>
        private string CurrentFunction;
        /// <summary>
        /// TraceEvent type
        /// </summary>
        TraceEventType EventType;
        /// <summary>
        /// TraceEvent EventId
        /// </summary>
        int EventId;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="FunctionName">Current function name</param>
        /// <param name="Params">Function parameters</param>
        /// <param name="Event">Event type</param>
        public TraceGuard(string FunctionName, string Params, TraceEventType Event)
        {
            // With tracing Off the guard stays empty. Dispose checks the switch again on its own,
            // so entry and leave lines pair up only if the level does not change while the guard
            // lives.
            if (EVBENORDefaultTraceSwitch.Level == SourceLevels.Off)
                return;
            
            EventType = Event;
            // The id is taken before the counter advances, so the entry and leave lines of one
            // call share it. With the counter at 5, this guard logs as 5 and the next event gets
            // 6.
            EventId = GlobalTraceEventID;
            
            EVBENORTrace.TraceEvent(Event, EventId, FunctionName + ": Entering function with params");
            EVBENORTrace.TraceEvent(Event, EventId, Params);
            CurrentFunction = FunctionName;
            // Indent all listeners
            IndentListeners(true);

            EVBENORTrace.Flush();

            // The counter wraps to 0 after int.MaxValue instead of running into negative ids.
            if (EventId != int.MaxValue)
                GlobalTraceEventID++;
            else
                GlobalTraceEventID = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="FunctionName">Current function name</param>
        /// <param name="Event">Event type</param>
        public TraceGuard(string FunctionName, TraceEventType Event)
        {
            if (EVBENORDefaultTraceSwitch.Level == SourceLevels.Off)
                return;

            EventType = Event;
            EventId = GlobalTraceEventID;

            // Same sequence as the other constructor, without the parameter line.
            EVBENORTrace.TraceEvent(Event, GlobalTraceEventID, FunctionName + ": Entering function");
            CurrentFunction = FunctionName;
            // Indent all listeners
            IndentListeners(true);

            EVBENORTrace.Flush();

            if (EventId != int.MaxValue)
                GlobalTraceEventID++;
            else
                GlobalTraceEventID = 0;
        }

        /// <summary>
        /// Dispose pattern realization
        /// </summary>
        public void Dispose()
        {
            if (EVBENORDefaultTraceSwitch.Level == SourceLevels.Off)
                return;

            // Indentation drops before the leave line is written, so it lines up with the matching
            // entry line.
            IndentListeners(false);
            EVBENORTrace.TraceEvent(EventType, EventId, CurrentFunction + ": Leaving function");

            EVBENORTrace.Flush();
        }

        /// <summary>
        /// Indents listeners
        /// </summary>
        /// <param name="Increase">Indent mode</param>
        public static void IndentListeners(bool Increase)
        {
            // Indentation grows without limit but never drops below 0, so an unmatched decrease
            // cannot make it negative. Failures are shown as an error dialog.
            try
            {
                foreach (TraceListener Listener in EVBENORTrace.Listeners)
                {
                    if (Increase)
                        Listener.IndentLevel++;
                    else
                    {
                        if (Listener.IndentLevel > 0)
                            Listener.IndentLevel--;
                    }
                }
            }
            catch (Exception e)
            {
                Utility.ErrorMessage(e.Message, "EVBENOR-Studio Tracing Error");
            }
        }

        /// <summary>
        /// Sets EVBENOR-Studio tracing to the specified TraceMode, if possible
        /// </summary>
        /// <param name="CurrentTraceMode">TraceMode value</param>
        public static void SetTraceMode(TraceMode CurrentTraceMode)
        {
            try
            {
                if (EVBENORTrace == null)
                    return;
                else
                {
                    // The Default listener, which writes to the debugger output, is removed on the
                    // first call only.
                    if (DefaultTraceListenerRemoved == false &&
                        EVBENORTrace.Listeners["Default"] is DefaultTraceListener)
                    {
                        EVBENORTrace.Listeners.Remove("Default");
                        DefaultTraceListenerRemoved = true;
                    }

                    if (CurrentTraceMode == TraceMode.Off) // Switching tracing off...
                    {
                        // Switching off acts only when the named text listener exists; otherwise
                        // the switch level is left unchanged.
                        if (EVBENORTrace.Listeners.Count == 0)
                            return;
                        TextWriterTraceListener TextListener = EVBENORTrace.Listeners["EVBENORTextListener"] as TextWriterTraceListener;
                        if (TextListener == null)
                            return;
                        // The listener is flushed and closed before removal so buffered lines
                        // reach the file.
                        TextListener.Flush();
                        TextListener.Close();
                        EVBENORTrace.Listeners.Remove("EVBENORTextListener");
                        EVBENORDefaultTraceSwitch.Level = SourceLevels.Off;
                        EVBENORTrace.Switch = EVBENORDefaultTraceSwitch;
                    }
                    else
                    {
                        // If TextWriterTraceListener is not set yet
                        if (!(EVBENORTrace.Listeners["EVBENORTextListener"] is TextWriterTraceListener))
                        {
                            // Log names combine the process id, padded to four digits, with a
                            // three-digit counter. Process 123 with files 000 and 001 already
                            // present gets EVBENORTrace0123_002.log in the user's data folder.
                            string TextLogFilename = CommonTypes.EnvironmentUtils.GetCurrentUserEVBENORDataFolder()
                                + Path.DirectorySeparatorChar + @"EVBENORTrace"
                                + System.Diagnostics.Process.GetCurrentProcess().Id.ToString("D4") + "_{0}.log";

                            int LogNumber = 0;
                            string CurrentLogFilename = string.Empty;

                            while (LogNumber < 1000)
                            {
                                CurrentLogFilename = String.Format(TextLogFilename, LogNumber.ToString("D3"));
                                if (File.Exists(CurrentLogFilename))
                                {
                                    LogNumber++;
                                    // When all 1000 numbers are taken, tracing is turned off in
                                    // the settings and the user is told; the switch itself is not
                                    // changed here.
                                    if (LogNumber >= 1000)
                                    {
                                        Utility.InformationMessage(Resources.TracingLogsTooMany);
                                        SettingsManager.Instance.Settings.TraceModeEVBENOR = TraceMode.Off;
                                        return;
                                    }
                                }
                                else
                                    break;
                            }

                            // The file listener is added once; later calls with the listener
                            // present only change the switch level.
                            EVBENORTextTracer = new TextWriterTraceListener(new FileStream(CurrentLogFilename, FileMode.Append), "EVBENORTextListener");
                            EVBENORTrace.Listeners.Add(EVBENORTextTracer);
                        }

                        // Any mode other than Verbose or Information leaves the switch Off while
                        // keeping the file listener attached.
                        if (CurrentTraceMode == TraceMode.Verbose)
                            EVBENORDefaultTraceSwitch.Level = SourceLevels.Verbose;
                        else if (CurrentTraceMode == TraceMode.Information)
                            EVBENORDefaultTraceSwitch.Level = SourceLevels.Information;
                        else
                            EVBENORDefaultTraceSwitch.Level = SourceLevels.Off;
                        EVBENORTrace.Switch = EVBENORDefaultTraceSwitch;
                    }
                }
            }
            catch (IOException e1)
            {
                // An IOException, such as the log file being held by another process, turns
                // tracing off in the settings and is reported in an information dialog. Other
                // failures do the same with an error dialog.
                SettingsManager.Instance.Settings.TraceModeEVBENOR = TraceMode.Off;
                Utility.InformationMessage(String.Format(Resources.TracingLogLocked, e1.Message));
            }
            catch (Exception e)
            {
                SettingsManager.Instance.Settings.TraceModeEVBENOR = TraceMode.Off;
                Utility.ErrorMessage(e.Message, "EVBENOR-Studio tracing error");
            }
        }

        /// <summary>
        /// Sends trace message from the application core to listeners
        /// </summary>
        /// <param name="Message">Message</param>
        /// <param name="EvTp">Event type</param>
        public static void TraceMessage(string Message, TraceEventType EvTp)
        {
            try
            {
                // Writes one standalone event under the current id and advances the counter,
                // without touching indentation.
                if (EVBENORDefaultTraceSwitch.Level == SourceLevels.Off)
                    return;

                EVBENORTrace.TraceEvent(EvTp, GlobalTraceEventID, Message);

                EVBENORTrace.Flush();

                if (GlobalTraceEventID != int.MaxValue)
                    GlobalTraceEventID++;
                else
                    GlobalTraceEventID = 0;

            }
            catch (Exception e)
            {
                Utility.ErrorMessage(e.Message, "EVBENOR-Studio Tracing Error");
            }
        }
    }
}
