/*
 * Tells mark-placing calls whether to insert a line or remove one.
 */
namespace BelraVex.ObmeRix
{
    public enum ProcessLineCommand
    {
        Insert,
        Remove,
    }
}
