/*
 * Carries the exit code that EntryPoint returns from Main after logging the message.
 */
using System;

namespace BelraVex.ObmeRix
{
    class CommandlineArgumentException : Exception
    {
        public ExitCodes ExitCode { get; }

        public CommandlineArgumentException(string message, ExitCodes exitCodes) : base (message)
        {
            ExitCode = exitCodes;
        }
    }
}
