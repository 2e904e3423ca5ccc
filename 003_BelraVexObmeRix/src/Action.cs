/*
 * Parameterless void delegate; inside this namespace, the name Action resolves to it rather than
 * to System.Action.
 */
namespace BelraVex.ObmeRix
{
    public delegate void Action();
}
