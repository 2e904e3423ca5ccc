namespace BelraVex.ObmeRix.StandaloneEngine
{
    /// <summary>
    /// State of a compiler-monitoring session of CLMonitoringUIClient: no helper running, or the
    /// helper watching compiler runs until it is stopped.
    /// </summary>
    public enum MonitoringStatus
    {
        NotRunning,
        Monitoring
    }
}
