/*
 * Adds a secondary value axis to a plot definition and then repositions its series labels. A fresh
 * axis key is drawn from the generator on each call. That key and the customization duplication
 * service go to the add process, which runs inside a change process for the command's plot
 * definition.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("917d3f5a-c8eb-43a9-b2cf-ac430f148d7a")]
[RequiredLicenseCapability(LicenseCapability.Create)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddSecondaryValueAxisCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class AddSecondaryValueAxisCommandHandler : ICommandHandler<AddSecondaryValueAxisCommand, ICommandContext>
{
    private readonly ICustomizationDuplication _customizationDuplication;

    private readonly IUniqueKeyGenerator<ValueAxisKey> _keyGenerator;

    public AddSecondaryValueAxisCommandHandler(IUniqueKeyGenerator<ValueAxisKey> keyGenerator, ICustomizationDuplication customizationDuplication)
    {
        _keyGenerator = keyGenerator;
        _customizationDuplication = customizationDuplication;
    }

    public void Execute(AddSecondaryValueAxisCommand command, ICommandContext ctx)
    {
        // The key is drawn here, once per Execute, before the change process is run.
        ChangePlotDefinitionProcess process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new AddSecondaryValueAxisProcess(_keyGenerator.GetNext(), _customizationDuplication));
        ctx.Run(process);
        // Repositioning is run only after the axis change process, on the same plot definition
        // key.
        ctx.Run(new RepositionSeriesLabelProcess(command.PlotDefinitionKey));
    }
}
