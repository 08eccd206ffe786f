using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Places a new page object as the direct placement does: on the command's page, else the active
/// one, then the callback. Visual insertion (ImprovedPlacePageObjectCommand: position and size
/// chosen before inserting) has no handler in any file.
/// </summary>
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<PlacePageObjectCommand, ICommandContext>))]
public sealed class PlacePageObjectCommandHandler : ICommandHandler<PlacePageObjectCommand, ICommandContext>
{
    public void Execute(PlacePageObjectCommand command, ICommandContext ctx)
    {
        ctx.Execute(new DirectPlacePageObjectCommand(command.PageObject, command.DataService, command.Resources,
            command.PageKey, command.AfterPlacement));
    }
}
