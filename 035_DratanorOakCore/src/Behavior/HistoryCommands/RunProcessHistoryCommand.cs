/*
 * Wraps any project process so it can be run as a history command; the type is marked obsolete.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;

    using Processes;

    [Obsolete("This means we can't registrate evaluators and tracking.  Remove")]
    public sealed class RunProcessHistoryCommand
    {
        public RunProcessHistoryCommand(IProjectProcess process)
        {
            this.Process = process;
        }

        public IProjectProcess Process { get; }
    }
}
