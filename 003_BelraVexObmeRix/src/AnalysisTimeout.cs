/*
 * Timeouts in seconds (600 = 10 × 60); No_timeout is simply a large finite count.
 */
namespace BelraVex.ObmeRix
{
    public enum AnalysisTimeout
    {
        After_10_minutes = 600,
        After_30_minutes = 1800,
        After_60_minutes = 3600,
        No_timeout = 999999
    }
}
