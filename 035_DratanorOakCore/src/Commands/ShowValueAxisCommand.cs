/*
 * Shows one value axis of a plot definition. The command holds the plot definition key and the
 * axis key; the handler wraps a show-axis process built from the axis key and the injected plot
 * preferences in a plot definition change process for that definition, then runs it through the
 * context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.WebApi.Models;
using Dratanor.WebApi;

namespace Dratanor.Oak.Core.Commands;

public sealed class ShowValueAxisCommand
{
	public ShowValueAxisCommand(PlotDefinitionKey plotDefinitionKey, ValueAxisKey valueAxisKey)
	{
		// Neither key is checked for null or validity here.
		PlotDefinitionKey = plotDefinitionKey;
		ValueAxisKey = valueAxisKey;
	}

	public PlotDefinitionKey PlotDefinitionKey { get; }
	public ValueAxisKey ValueAxisKey { get; }
}

[VisualizeProgress]
[TrackMetric("5391ddd3-10df-438b-9721-fada615e325c")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ShowValueAxisCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class ShowValueAxisCommandHandler : ICommandHandler<ShowValueAxisCommand, ICommandContext>
{
	/// <summary>
	/// Injected plot preferences, passed unchanged to every show-axis process this handler builds.
	/// </summary>
	private readonly IPlotPreferenceConfiguration _preferences;

	public ShowValueAxisCommandHandler(IPlotPreferenceConfiguration preferences)
	{
		_preferences = preferences;
	}

	public void Execute(ShowValueAxisCommand command, ICommandContext ctx)
	{
		// A single Run call; unlike the positioned variant, it does not look up the axis or check
		// its position first.
		ctx
			.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new ShowValueAxisProcess(command.ValueAxisKey, _preferences)));
	}
}
