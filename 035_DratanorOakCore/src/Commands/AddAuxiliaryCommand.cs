using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Adds an auxiliary made from the template to the plot definition with the given key.
/// </summary>
public sealed record AddAuxiliaryCommand(PlotDefinitionKey PlotDefinitionKey, ITemplate<IModifierAuxiliary> Auxiliary);

/// <summary>
/// Each run adds a fresh unique clone of the template, so adding the same menu entry twice gives
/// two auxiliaries with their own keys.
/// </summary>
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Create)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddAuxiliaryCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class AddAuxiliaryCommandHandler(IUniqueCloner<IModifierAuxiliary> auxiliaryCloner) : ICommandHandler<AddAuxiliaryCommand, ICommandContext>
{
    public void Execute(AddAuxiliaryCommand command, ICommandContext ctx)
    {
        var auxiliary = command.Auxiliary.GetUniqueClone(auxiliaryCloner);

        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new AddAuxiliaryProcess(auxiliary)));
    }
}
