using System.ComponentModel.Design;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Управляет доступностью элементов меню и кнопок.
    /// Включает доступность только тех элементов, которые действительно
    /// могут быть использованы пользователем.
    /// </summary>
    public sealed class CommandManager
    {
        /// <summary>
        /// Команды, доступность которых регулируется.
        /// </summary>
        private static int[] Commands = 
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
        /// Обновление состояния доступности команд, регулируемых данным классом.
        /// </summary>
        /// <param name="enabled">
        /// True: пользователь может использовать команды.
        /// False: ввиду невозможности взаимодействия с менеджером команд,
        /// пользователь не должен иметь возможности использовать команды.
        /// </param>
        public static void EnableCommands(bool enabled)
        {
            // Each ID in Commands is looked up under the same command set GUID, and all found
            // commands get the same state, so they are switched on or off together. An ID listed
            // twice is simply set twice.
            foreach (int commandNumber in Commands)
            {
                // Меню поиска регулируемых команд по GUID и ID.
                CommandID commandPackageCmdSet = new CommandID(GuidList.guidObmeRixCmdSet, commandNumber);
                // Было бы более эффективно искать все команды за обход коллекции, а не за одно обращение,
                // но могут появится сторонние команды, перехватывающие обработку и не расположенные
                // в начале очереди команд. 
                MenuCommand command = ObmeRix.MCS.FindCommand(commandPackageCmdSet);
                // FindCommand returns null when no command with this GUID and ID is registered
                // with the command service; such IDs are skipped, so the remaining commands are
                // still switched.
                if (command != null)
                    // Установка доступности.
                    command.Enabled = enabled;
            }
        }
    }
}
