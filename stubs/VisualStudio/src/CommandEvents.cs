// Stands in for Visual Studio: DTE's CommandEvents of one command.
using EnvDTE;

namespace DevEnv
{
    /// <summary>Raised before and after the host executes the command these events belong to.</summary>
    public class CommandEvents
    {
        private readonly string guid;
        private readonly int id;

        public event _dispCommandEvents_BeforeExecuteEventHandler BeforeExecute;
        public event _dispCommandEvents_AfterExecuteEventHandler AfterExecute;

        public CommandEvents(string guid, int id)
        {
            this.guid = guid;
            this.id = id;
        }

        public bool RaiseBeforeExecute(object customIn)
        {
            bool cancel = false;
            if (BeforeExecute != null)
                BeforeExecute(guid, id, customIn, null, ref cancel);
            return cancel;
        }

        public void RaiseAfterExecute(object customIn)
        {
            if (AfterExecute != null)
                AfterExecute(guid, id, customIn, null);
        }
    }
}
