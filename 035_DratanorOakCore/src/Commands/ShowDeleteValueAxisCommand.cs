/*
 * Shows or removes one value axis of a plot definition, chosen by a flag on the command. Each
 * branch wraps its axis process in a plot definition change process for the given key and runs it
 * through the command context. Showing uses the plot preferences supplied to the handler; removing
 * needs only the axis key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Elements.Primitives;
using Dratanor.WebApi.Models;
using Dratanor.WebApi;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1;
namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Show picks the branch in the handler; both keys are used in either case.
/// </summary>
public sealed record ShowDeleteValueAxisCommand(bool Show, PlotDefinitionKey PlotDefinitionKey, ValueAxisKey ValueAxisKey);

[VisualizeProgress]
[TrackMetric("{47801AE0-B30B-47A6-8BA1-103AE6865623}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ShowDeleteValueAxisCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class ShowDeleteValueAxisCommandHandler : ICommandHandler<ShowDeleteValueAxisCommand, ICommandContext>
{
	/// <summary>
	/// Used only on the show path, where it is handed to the show-axis process.
	/// </summary>
	private readonly IPlotPreferenceConfiguration _preferences;

	public ShowDeleteValueAxisCommandHandler(IPlotPreferenceConfiguration preferences)
	{
		_preferences = preferences;
	}

	public void Execute(ShowDeleteValueAxisCommand command, ICommandContext commandContext)
	{
		// True runs a show process with the preferences; false runs a remove process for the same
		// axis key instead, so one command covers both actions.
		if (command.Show)
		{
			commandContext.Run(
				new ChangePlotDefinitionProcess(
					command.PlotDefinitionKey,
					new ShowValueAxisProcess(command.ValueAxisKey, _preferences)));
		}
		else
		{
			commandContext.Run(
				new ChangePlotDefinitionProcess(
					command.PlotDefinitionKey,
					new RemoveValueAxisProcess(command.ValueAxisKey)));
		}
	}
}
