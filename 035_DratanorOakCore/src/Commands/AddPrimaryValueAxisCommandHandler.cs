/*
 * Adds a primary value axis to a plot definition and then repositions its series labels. The add
 * process is built from the plot preferences and the axis key generator. It runs inside a change
 * process scoped to the command's plot definition key, and label repositioning is run as a
 * separate process afterwards.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("ec147d6f-b7ec-468b-a9c6-e9c25f47e8c3")]
[RequiredLicenseCapability(LicenseCapability.Create)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddPrimaryValueAxisCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class AddPrimaryValueAxisCommandHandler : ICommandHandler<AddPrimaryValueAxisCommand, ICommandContext>
{
    private readonly IPlotPreferenceConfiguration _preferences;

    private readonly IUniqueKeyGenerator<ValueAxisKey> _valueAxisKeyGenerator;

    public AddPrimaryValueAxisCommandHandler(IPlotPreferenceConfiguration preferences, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        _preferences = preferences;
        _valueAxisKeyGenerator = valueAxisKeyGenerator;
    }

    public void Execute(AddPrimaryValueAxisCommand command, ICommandContext ctx)
    {
        // The generator itself is handed over rather than a drawn key, unlike the secondary axis
        // handler, which calls GetNext before building its process.
        ChangePlotDefinitionProcess process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new AddPrimaryValueAxisProcess(_preferences, _valueAxisKeyGenerator));
        ctx.Run(process);
        // Repositioning is run only after the axis change process, on the same plot definition
        // key.
        ctx.Run(new RepositionSeriesLabelProcess(command.PlotDefinitionKey));
    }
}
