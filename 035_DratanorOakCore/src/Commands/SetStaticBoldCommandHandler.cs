/*
 * Handles a bold command by turning its value into a static font weight process for the table
 * object and running it inside a page object change process typed to TableObject.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Unlike the other handlers here, it also declares a single selected page object requirement.
/// </summary>
[VisualizeProgress]
[TrackMetric("638da642-a62a-4dbd-9754-c304428d1b7e")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetBoldCommand, ICommandContext>))]
public sealed class SetStaticBoldCommandHandler : ICommandHandler<SetBoldCommand, ICommandContext>
{
    public void Execute(SetBoldCommand command, ICommandContext ctx)
    {
        var pageObjectKey = command.TableObjectKey;
        var customizationTarget = command.Target;
        var process = new SetTableObjectStaticFontWeightProcess(command.Value, customizationTarget);
        ctx.Run(new ChangePageObjectProcess<TableObject>(pageObjectKey, process));
    }
}
