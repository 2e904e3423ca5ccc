/*
 * Processable item that stands for one source file and reports its file name.
 */
using EnvDTE;
using EnvDTE80;

namespace BelraVex.ObmeRix
{
    public interface IIndividualFileItem : IProcessableItem
    {
        string GetSourceFileName     ();
    }
}
