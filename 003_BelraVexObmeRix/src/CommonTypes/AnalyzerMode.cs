/*
 * Bit flags for analysis modes that combine with |; for example, GA | OP = 0x000C.
 */
using System;

namespace BelraVex.ObmeRix.CommonTypes
{
    [Flags]
    public enum AnalyzerMode
    {
        Viva64  = 0x0001,
        VivaMP  = 0x0002,
        GA      = 0x0004,
        OP      = 0x0008,
        CS      = 0x0010,
    }
}
