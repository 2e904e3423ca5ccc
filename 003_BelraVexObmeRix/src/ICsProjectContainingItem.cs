/*
 * A C# project, or an item of one, that the C# analyzer checks.
 */
namespace BelraVex.ObmeRix
{
    public interface ICsProjectContainingItem : IProjectContainingItem
    {
    }
}
