using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    /// <summary>
    /// Sets the structure of a page object. If this command is run twice, nothing should occur. This behavior is enforced by whichever <see cref="Processes.IProjectProcess"/> it uses.
    /// If a <see cref="TableObject"/> is not specified, then the command should raise an <see cref="System.InvalidOperationException"/>.
    /// </summary>
    public sealed class SetTableStructureCommand
    {
        /// <summary>
        /// A null structure throws ArgumentNullException here, before the command reaches a
        /// handler.
        /// </summary>
        public SetTableStructureCommand(PageObjectKey pageObjectKey, ITableStructure structure)
        {
            PageObjectKey = pageObjectKey;
            Structure = structure ?? throw new ArgumentNullException(nameof(structure));
        }

        public PageObjectKey PageObjectKey { get; }
        public ITableStructure Structure { get; }
    }

    /// <summary>
    /// Handles the execution of a <see cref="SetTableStructureCommand"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("8b327470-4949-4f68-a9aa-026f3b1a2652")]
    public sealed class SetTableStructureCommandHandler : ICommandHandler<SetTableStructureCommand, ICommandContext>
    {
        public void Execute(SetTableStructureCommand command, ICommandContext ctx)
        {
            var pageObjectKey = command.PageObjectKey;
            var structure = command.Structure;

            // Whether the key names a table, and what happens when it does not, is left to
            // SetTableStructureProcess.
            ctx.Run(new SetTableStructureProcess(pageObjectKey, structure));
        }
    }
}
