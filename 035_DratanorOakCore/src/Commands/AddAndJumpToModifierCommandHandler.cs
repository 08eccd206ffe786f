using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Adds the modifier to the page object as <see cref="AddModifierCommand"/> does (into its group
/// where one is given), then moves the window's selection to it: on a table the new modifier
/// becomes the only selection, so the UI shows the rule just made. Both run in one history step.
/// </summary>
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddAndJumpToModifierCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class AddAndJumpToModifierCommandHandler : ICommandHandler<AddAndJumpToModifierCommand, ICommandContext>
{
    public void Execute(AddAndJumpToModifierCommand command, ICommandContext ctx)
    {
        ctx.Execute(new AddModifierCommand(command.PageObjectKey, command.Modifier, command.ModifierGroupKey));
        ctx.Run(new SelectOnlyModifierProcess(command.PageObjectKey, command.Modifier.ModifierCore.Key));
    }
}
