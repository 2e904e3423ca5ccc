// Stands in for Visual Studio: DTE.Commands, the named commands of the command tables.
using System;
using System.Linq;

namespace DevEnv
{
    /// <summary>Finds a command of the package's command table by its DTE name ("ObmeRix.Navigatetonextmessage").</summary>
    public class Commands
    {
        public EnvDTE.Command Item(object index, int ID)
        {
            CommandTable.Button button = Program.Table.Buttons()
                .FirstOrDefault(b => string.Equals(b.Name, index as string, StringComparison.OrdinalIgnoreCase));
            if (button == null)
                throw new ArgumentException("Command \"" + index + "\" is not valid.");
            return StandIn.For<EnvDTE.Command>(button);
        }
    }
}
