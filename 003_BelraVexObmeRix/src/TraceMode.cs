/*
 * Values rise with the amount of detail, which allows ordered comparisons between trace levels.
 */
namespace BelraVex.ObmeRix
{
    public enum TraceMode
    {
        Off         =	0,
        Information	=	1,
        Verbose     =	2
    };
}
