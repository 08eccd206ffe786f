/*
 * Carries a page object key and a non-null table structure. Its handler passes both to
 * SetPageObjectStructureProcess and runs that process through the history context.
 */
using System;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {

    public sealed class SetPageObjectStructureHistoryCommand {

        public SetPageObjectStructureHistoryCommand(PageObjectKey pageObjectKey, ITableStructure structure) {
            PageObjectKey = pageObjectKey;
            // Only the structure is null-checked at construction, and the key is stored as given.
            Structure = structure ?? throw new ArgumentNullException(nameof(structure));
        }

        public PageObjectKey PageObjectKey { get; }
        public ITableStructure Structure { get; }
    }

    public sealed class SetPageObjectStructureHistoryCommandHandler : IHistoryCommandHandler<SetPageObjectStructureHistoryCommand> {

        public void Execute(SetPageObjectStructureHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new SetPageObjectStructureProcess(command.PageObjectKey, command.Structure);

            ctx.Run(process);
        }
    }

}
