/*
 * Replaces the modifiers of one modifiable page object with the given collection through a single
 * page object change process.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The key property is spelled PageobjectKey, with a lowercase o, and the handler reads it by that
/// name.
/// </summary>
public record SetModifiersCommand(PageObjectKey PageobjectKey, ModifierCollection Modifiers);

[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetModifiersCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetModifiersCommandHandler : ICommandHandler<SetModifiersCommand, ICommandContext>
{
    public void Execute(SetModifiersCommand command, ICommandContext ctx)
    {
        ctx.Run(new ChangePageObjectProcess<IModifiablePageObject>(command.PageobjectKey, new SetModifiersProcess(command.Modifiers)));
    }
}
