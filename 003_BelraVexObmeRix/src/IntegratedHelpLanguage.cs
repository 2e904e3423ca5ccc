/*
 * Languages available for the built-in help.
 */
namespace BelraVex.ObmeRix
{
    public enum IntegratedHelpLanguage
    {
        English,
        Russian
    }
}
