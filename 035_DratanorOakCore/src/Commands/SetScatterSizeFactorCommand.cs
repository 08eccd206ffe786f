/*
 * Sets the size factor of a scatter plot. The command carries a plot definition key and an
 * optional factor. The handler runs a ChangePlotDefinitionProcess typed to ScatterPlotDefinition
 * with a SetScatterPlotDefinitionSizeFactor step built from that factor.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
namespace Dratanor.Oak.Core.Commands;

public sealed class SetScatterSizeFactorCommand
{
	public SetScatterSizeFactorCommand(PlotDefinitionKey plotDefinitionKey, double? sizeFactor)
	{
		PlotDefinitionKey = plotDefinitionKey;
		SizeFactor = sizeFactor;
	}

	public PlotDefinitionKey PlotDefinitionKey { get; }

	/// <summary>
	/// Nullable, and a null factor is passed to the process as is, with no check here.
	/// </summary>
	public double? SizeFactor { get; }
}

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetScatterSizeFactorCommand, ICommandContext>), false, "CommandHandlers", null)]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[TrackMetric("{1E6E2530-AB02-441F-B1AE-121EF4EC80B4}")]
public sealed class SetScatterSizeFactorCommandHandler : ICommandHandler<SetScatterSizeFactorCommand, ICommandContext>
{
	public void Execute(SetScatterSizeFactorCommand command, ICommandContext commandContext)
	{
		// Unlike the radar handlers, this one uses the ChangePlotDefinitionProcess form with
		// ScatterPlotDefinition as its type argument.
		commandContext.Run(new ChangePlotDefinitionProcess<ScatterPlotDefinition>(command.PlotDefinitionKey, new SetScatterPlotDefinitionSizeFactor(command.SizeFactor)));
	}
}
