using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The agenda button and its menu's "Insert Chapter": a chapter, as the notification of an
    /// agenda with no chapters adds one. It runs as the window's command container enables it.
    /// </summary>
    public sealed class StartCreateAgendaChapterObjectCommandHandler : ICommandHandler<StartCreateAgendaChapterObjectCommand, ICommandContext>
    {
        public void Execute(StartCreateAgendaChapterObjectCommand command, ICommandContext ctx) =>
            ctx.Commands.Bake(InsertAgendaChapterCommand.AddChapterObject()).TryExecute();
    }

    /// <summary>
    /// The agenda menu's table of contents entry.
    /// </summary>
    public sealed class StartCreateAgendaTableOfContentObjectCommandHandler : ICommandHandler<StartCreateAgendaTableOfContentObjectCommand, ICommandContext>
    {
        public void Execute(StartCreateAgendaTableOfContentObjectCommand command, ICommandContext ctx) =>
            ctx.Commands.Bake(InsertAgendaChapterCommand.AddTableOfContentObject()).TryExecute();
    }

    /// <summary>
    /// The agenda menu's "Restart from 1": a new agenda section on the active page.
    /// </summary>
    public sealed class StartCreateAgendaSectionCommandHandler : ICommandHandler<StartCreateAgendaSectionCommand, ICommandContext>
    {
        public void Execute(StartCreateAgendaSectionCommand command, ICommandContext ctx) =>
            ctx.Commands.Bake(new InsertAgendaSectionCommand()).TryExecute();
    }
}
