/*
 * Writes paired entry and exit trace records through one shared TraceSource, and sets up where
 * that source writes. SetTraceMode must run first. It attaches a per-process log file listener and
 * raises the shared switch level; until then every constructor, Dispose and TraceMessage returns
 * at once, because the switch starts at Off. A guard created at the start of a scope logs an
 * entering record and indents every listener. Disposing it unindents and logs the matching leaving
 * record under the same event ID, so nested guards give nested, paired lines. All instances share
 * the static ID counter, switch, source and listener.
 */
using System;
using System.IO;
using System.Diagnostics;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;


namespace BelraVex.ObmeRix
{
    public sealed class TraceGuard : IDisposable
    {
        /// <summary>
        /// Name, event type and ID are captured when the guard is built and reused by Dispose, so
        /// the leaving record matches the entering one; they keep their defaults when the switch
        /// was Off at construction.
        /// </summary>
        private String CurrentFunction;
        private TraceEventType EventType;
        private int EventId;
        /// <summary>
        /// Shared event ID counter. Each guard and each TraceMessage call takes its current value
        /// and then advances it, wrapping from int.MaxValue back to 0 instead of overflowing.
        /// </summary>
        public static volatile int GlobalTraceEventID = 0;

        /// <summary>
        /// Starts at Off, so nothing is traced until SetTraceMode raises its level; the
        /// constructors, Dispose and TraceMessage all test this switch, not the level of the source
        /// itself.
        /// </summary>
        public static volatile SourceSwitch EVBENORDefaultTraceSwitch = new SourceSwitch("EVBENORTrace_enable", "Off");
        public static volatile TraceSource EVBENORTrace = new TraceSource("EVBENOR", SourceLevels.Off);
        /// <summary>
        /// Records that the Default listener has been taken out of the source, so SetTraceMode
        /// stops looking for it after the first successful removal.
        /// </summary>
        public static volatile bool DefaultTraceListenerRemoved = false;
        public static volatile TextWriterTraceListener EVBENORTextTracer = null;

        public TraceGuard(String FunctionName, String Params, TraceEventType Event)
        {
            if (EVBENORDefaultTraceSwitch.Level == SourceLevels.Off)
                return;
            EventType = Event;
            EventId = GlobalTraceEventID;
            EVBENORTrace.TraceEvent(Event, EventId, FunctionName + ": Entering function with params");
            EVBENORTrace.TraceEvent(Event, EventId, Params);
            CurrentFunction = FunctionName;
            // Indenting after the entering lines means everything logged inside this scope appears
            // one level deeper.
            IndentListeners(true);
            EVBENORTrace.Flush();
            // Example: with the counter at 7 this guard uses ID 7 and leaves 8; a guard that takes
            // int.MaxValue resets the counter to 0.
            if (EventId != int.MaxValue)
                GlobalTraceEventID++;
            else
                GlobalTraceEventID = 0;
        }

        public TraceGuard(String FunctionName, TraceEventType Event)
        {
            if (EVBENORDefaultTraceSwitch.Level == SourceLevels.Off)
                return;
            EventType = Event;
            EventId = GlobalTraceEventID;
            EVBENORTrace.TraceEvent(Event, GlobalTraceEventID, FunctionName + ": Entering function");
            CurrentFunction = FunctionName;
            IndentListeners(true);
            EVBENORTrace.Flush();
            if (EventId != int.MaxValue)
                GlobalTraceEventID++;
            else
                GlobalTraceEventID = 0;
        }
        public void Dispose()
        {
            if (EVBENORDefaultTraceSwitch.Level == SourceLevels.Off)
                return;
            // Unindenting before writing puts the leaving record at the same depth as its entering
            // record.
            IndentListeners(false);
            EVBENORTrace.TraceEvent(EventType, EventId, CurrentFunction + ": Leaving function");
            EVBENORTrace.Flush();
        }
        /// <summary>
        /// Adds or removes one indent level on every listener of the shared source. Decreases stop
        /// at zero, so the level never goes negative. Any failure is shown as an error dialog
        /// rather than thrown to the traced code.
        /// </summary>
        public static void IndentListeners(bool Increase)
        {
            try
            {
                foreach (TraceListener l in EVBENORTrace.Listeners)
                {
                    if (Increase)
                        l.IndentLevel++;
                    else if (l.IndentLevel > 0)
                        l.IndentLevel--;
                }
            }
            catch (Exception e)
            {
                Utility.ErrorMessage(e.Message, "EVBENOR-Studio Tracing Error");
            }
        }
        /// <summary>
        /// Off closes and detaches the file listener and drops the switch to Off. Verbose or
        /// Information attach a file listener if none is attached and set the matching switch
        /// level. Any failure turns the stored trace setting off and reports it; an IOException
        /// gets the locked-log message.
        /// </summary>
        public static void SetTraceMode(TraceMode CurrentTraceMode)
        {
            try
            {
                if (EVBENORTrace == null)
                    return;
                if (!DefaultTraceListenerRemoved)
                {
                    DefaultTraceListener l = EVBENORTrace.Listeners["Default"] as DefaultTraceListener;
                    if (l != null)
                    {
                        EVBENORTrace.Listeners.Remove("Default");
                        DefaultTraceListenerRemoved = true;
                    }
                }
                if (CurrentTraceMode == TraceMode.Off)
                {
                    // We must check it here because EVBENORTextListener won't be deleted in previous execution
                    // if no modifications was maked in settings
                    if (EVBENORTrace.Listeners.Count == 0)
                        return;
                    // The lookup uses the name given to the file listener when it was created; no
                    // such listener means there is nothing to close.
                    TextWriterTraceListener l = EVBENORTrace.Listeners["EVBENORTextListener"] as TextWriterTraceListener;
                    if (l == null)
                        return;
                    l.Flush();
                    l.Close();
                    EVBENORTrace.Listeners.Remove("EVBENORTextListener");
                    EVBENORDefaultTraceSwitch.Level = SourceLevels.Off;
                    EVBENORTrace.Switch = EVBENORDefaultTraceSwitch;
                }
                else
                {
                    TextWriterTraceListener currentTextTracer = EVBENORTrace.Listeners["EVBENORTextListener"] as TextWriterTraceListener;
                    // A new file is opened only when no file listener is attached yet, so
                    // switching between Verbose and Information keeps writing to the same log.
                    if (currentTextTracer == null)
                    {
                        string tracePath = EnvironmentUtils.GetCurrentUserEVBENORDataFolder() + Path.DirectorySeparatorChar + "EVBENORTrace";
                        int processId = Process.GetCurrentProcess().Id;
                        // The file name is the process id padded to at least 4 digits plus a
                        // 3-digit sequence number. For example, pid 812 with n 5 gives
                        // EVBENORTrace0812_005.log.
                        tracePath += processId.ToString("D4")  + "_{0}.log";

                        // Probes sequence numbers 000 to 999 and takes the first name with no
                        // existing file. When all 1000 exist, tracing is switched off in the
                        // settings and the user is told.
                        int n = 0;
                        string newlog = string.Empty;
                        while (n < 1000 /* arbitrary end of a '0'-'999' -> '00'-'999' gap */)
                        {
                            newlog = string.Format(tracePath, n.ToString("D3"));
                            if (!File.Exists(newlog))
                                break;
                            n++;
                            if (n >= 1000)
                            {
                                Utility.InformationMessage(Properties.Resources.TracingLogsTooMany);
                                SettingsManager.Instance.Settings.TraceModeEVBENOR = TraceMode.Off;
                                return;
                            }
                        }
                        FileStream logFile = new FileStream(newlog, FileMode.Append);
                        EVBENORTextTracer =
                            new TextWriterTraceListener(logFile, "EVBENORTextListener");

                        EVBENORTrace.Listeners.Add(EVBENORTextTracer);
                    }
                    // Any other mode maps to Off, but the file listener stays attached.
                    if (CurrentTraceMode == TraceMode.Verbose)
                    {
                        EVBENORDefaultTraceSwitch.Level = SourceLevels.Verbose;
                    }
                    else if (CurrentTraceMode == TraceMode.Information)
                    {
                        EVBENORDefaultTraceSwitch.Level = SourceLevels.Information;
                    }
                    else
                    {
                        EVBENORDefaultTraceSwitch.Level = SourceLevels.Off;
                    }
                    EVBENORTrace.Switch = EVBENORDefaultTraceSwitch;
                }
            }
            catch (IOException e)
            {
                SettingsManager.Instance.Settings.TraceModeEVBENOR = TraceMode.Off;
                Utility.InformationMessage(string.Format(Properties.Resources.TracingLogLocked, e.Message));
            }
            catch (Exception e)
            {
                SettingsManager.Instance.Settings.TraceModeEVBENOR = TraceMode.Off;
                Utility.ErrorMessage(e.Message, "EVBENOR-Studio tracing error");
            }
        }
        /// <summary>
        /// Logs one standalone record at the current indent without changing it, and consumes and
        /// advances the shared ID the same way a guard does. Errors are shown as a dialog rather
        /// than thrown.
        /// </summary>
        public static void TraceMessage(string Message, TraceEventType EvTp)
        {
            try
            {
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
