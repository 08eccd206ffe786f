using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The visual grid button: an empty table (the visual grid maps to the empty table command, as
    /// the older visual grid blueprint has it) of a plain three by three size, which no file gives.
    /// It runs as the window's command container enables it.
    /// </summary>
    public sealed class StartCreateEmptyTableCommandHandler : ICommandHandler<StartCreateEmptyTableCommand, ICommandContext>
    {
        private const int c_columns = 3;
        private const int c_rows = 3;

        public void Execute(StartCreateEmptyTableCommand command, ICommandContext ctx) =>
            ctx.Commands.Bake(new CreateEmptyTableCommand(c_columns, c_rows)).TryExecute();
    }
}
