// Stands in for Visual Studio: DTE.Events, the automation event objects.
using System;
using System.Collections.Generic;

namespace DevEnv
{
    /// <summary>
    /// One event object of each kind (the plain objects behind them are kept for the host to raise the events);
    /// command events are made per command.
    /// </summary>
    public class AutomationEvents
    {
        public readonly DevEnv.SolutionEvents Solution = new DevEnv.SolutionEvents();
        public readonly DevEnv.BuildEvents Build = new DevEnv.BuildEvents();
        public readonly DevEnv.DTEEvents Environment = new DevEnv.DTEEvents();
        private readonly Dictionary<Tuple<Guid, int>, CommandEvents> commands = new Dictionary<Tuple<Guid, int>, CommandEvents>();
        private readonly Dictionary<object, object> standIns = new Dictionary<object, object>();

        public EnvDTE.SolutionEvents SolutionEvents
        {
            get { return StandInOf<EnvDTE.SolutionEvents>(Solution); }
        }

        public EnvDTE.BuildEvents BuildEvents
        {
            get { return StandInOf<EnvDTE.BuildEvents>(Build); }
        }

        public EnvDTE.DTEEvents DTEEvents
        {
            get { return StandInOf<EnvDTE.DTEEvents>(Environment); }
        }

        public EnvDTE.CommandEvents get_CommandEvents(string Guid, int ID)
        {
            return StandInOf<EnvDTE.CommandEvents>(Command(new Guid(Guid), ID));
        }

        /// <summary>The events of one command, made on first use.</summary>
        public CommandEvents Command(Guid guid, int id)
        {
            var key = Tuple.Create(guid, id);
            if (!commands.ContainsKey(key))
                commands[key] = new CommandEvents(guid.ToString("B"), id);
            return commands[key];
        }

        private T StandInOf<T>(object events)
        {
            if (!standIns.ContainsKey(events))
                standIns[events] = StandIn.For<T>(events);
            return (T)standIns[events];
        }
    }
}
