using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Class provides the possibility of uniform control of different commands.
    /// </summary>
    public sealed class CommandManager
    {
        /// <summary>
        /// EVBENOR-Studio command identifiers.
        /// </summary>
        static int[] Commands = new int[]
        {
            257,
            266,
            258,
            259,
            310,
            260,
            265,
            307,
            297,
            308,
            309,
            261,
            262,
            263,
            264,
            4499,
            4500
        };

        /// <summary>
        /// Enable or disable EVBENOR-Studio commands.
        /// </summary>
        /// <param name="enabled">
        /// <c>true</c> to enable commands; <c>false</c> to disable commands.
        /// </param>
        public static void EnableCommands(bool enabled)
        {
            CommandID menuCommandID;
            MenuCommand menuCommand;

            // Every listed command gets the same state, so the whole group switches together; an
            // empty list leaves everything unchanged.
            foreach (int command in Commands)
            {
                menuCommandID = new CommandID(GuidList.guidObmeRixCmdSet, command);
                // The cast assumes the stored service is a MenuCommandService; any other type
                // throws InvalidCastException here.
                menuCommand = ((MenuCommandService)ObmeRix.MCS).FindCommand(menuCommandID);
                // Identifiers not registered in the command set are skipped silently, so the list
                // may hold commands that are absent.
                if (menuCommand != null)
                {
                    menuCommand.Enabled = enabled;
                }
            }
        }
    }// class CommandManager
}// namespace BelraVex.ObmeRix
