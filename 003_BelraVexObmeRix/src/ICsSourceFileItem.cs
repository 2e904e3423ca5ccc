/*
 * A single C# source file that the C# analyzer checks.
 */
namespace BelraVex.ObmeRix
{
    public interface ICsSourceFileItem : IIndividualFileItem
    {
    }
}
