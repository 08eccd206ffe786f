/*
 * Replaces the structure of a page object by running a process with the object key and the new
 * structure. The command object carries both values, and the handler passes them straight to that
 * process.
 */
using System;
using Dratanor.Analytics;
using Dratanor.History;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetPageObjectStructureCommand
    {
        /// <summary>
        /// A null structure throws ArgumentNullException; the page object key is not checked.
        /// </summary>
        public SetPageObjectStructureCommand(PageObjectKey pageObjectKey, ITableStructure structure)
        {
            if (structure == null)
                throw new ArgumentNullException("structure");

            PageObjectKey = pageObjectKey;
            Structure = structure;
        }

        public PageObjectKey PageObjectKey { get; }

        public ITableStructure Structure { get; }
    }

    [VisualizeProgress]
    [TrackMetric("8b327470-4949-4f68-a9aa-026f3b1a2652")]
    public sealed class SetPageObjectStructureCommandHandler : ICommandHandler<SetPageObjectStructureCommand, ICommandContext> {
        /// <summary>
        /// Runs the process through the context instead of changing the page object here.
        /// </summary>
        public void Execute(SetPageObjectStructureCommand command, ICommandContext ctx)
        {
            ctx.Run(new SetPageObjectStructureProcess(command.PageObjectKey, command.Structure));
        }
    }
}
