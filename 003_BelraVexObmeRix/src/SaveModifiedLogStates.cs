/*
 * Whether to save a modified log: ask every time, yes, or no.
 */
namespace BelraVex.ObmeRix
{
    public enum SaveModifiedLogStates
    {
        Ask_Always        = 0,
        Yes               = 1,
        No                = 2
    };
}
