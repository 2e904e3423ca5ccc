namespace BelraVex.ObmeRix.CLMonitoring
{
    /// <summary>
    /// The core's Common helpers (ExpandRelativePath, GetErrorInfo, ...) under the name the
    /// CLMonitoring code calls them by.
    /// </summary>
    class Common : BelraVex.ObmeRix.Common
    {
    }
}
