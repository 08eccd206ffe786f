/*
 * Shows a value axis of a plot at a requested position, reading the current plot result first to
 * choose what to run. The handler looks up the page object's plot result, then the plot definition
 * by key, and stops quietly if either is missing. With no axis key given, it works only when the
 * definition has exactly one axis: it adds a secondary axis if that axis is visible, shows it if
 * its position already matches, and otherwise moves and shows it. With a key given, it shows that
 * axis only when its position matches. Every path that gets past these checks ends by running a
 * series label reposition.
 */
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;
using Dratanor.Elements.Primitives;
using Dratanor.WebApi.Models;
using Dratanor.WebApi;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// ValueAxisKey is nullable; null selects the single-axis logic in the handler, a value selects
/// that exact axis.
/// </summary>
public sealed record ShowValueAxisWithPositionCommand(ValueAxisKey? ValueAxisKey, Position Position, PlotDefinitionKey PlotDefinitionKey, PageObjectKey PageObjectKey);

[VisualizeProgress]
[TrackMetric("{FFD562B2-BD09-478F-96F0-2EA331649CDC}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ShowValueAxisWithPositionCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class ShowValueAxisWithPositionCommandHandler : ICommandHandler<ShowValueAxisWithPositionCommand, ICommandContext>
{
	private readonly ICustomizationDuplication _customizationDuplication;
	private readonly IPlotPreferenceConfiguration _preferences;
	private readonly IResultInspector _resultInspector;
	/// <summary>
	/// Supplies the key for a newly added secondary axis; GetNext is called only on that path.
	/// </summary>
	private readonly IUniqueKeyGenerator<ValueAxisKey> _valueAxisKeyGenerator;

	public ShowValueAxisWithPositionCommandHandler(
		IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator,
		IResultInspector resultInspector,
		IPlotPreferenceConfiguration preferences,
		ICustomizationDuplication customizationDuplication)
	{
		_valueAxisKeyGenerator = valueAxisKeyGenerator;
		_resultInspector = resultInspector;
		_preferences = preferences;
		_customizationDuplication = customizationDuplication;
	}

	public void Execute(ShowValueAxisWithPositionCommand command, ICommandContext commandContext)
	{
		// A null result, meaning no plot result was found for the page object, ends the command
		// with nothing run.
		var plotPageObjectResult = _resultInspector.FindPageObjectResult<IPlotPageObjectResult>(command.PageObjectKey);
		if (plotPageObjectResult == null)
		{
			return;
		}

		// The plot definition inspected is the one the processes target, command.PlotDefinitionKey.
		var plotDefinitionResult = plotPageObjectResult.PlotDefinitions.FirstOrDefault(x => x.PlotDefinition.Key == command.PlotDefinitionKey);
		if (plotDefinitionResult == null)
		{
			return;
		}

		// Null key: the handler decides on its own which axis action fits the plot definition.
		if (command.ValueAxisKey == null)
		{
			// Zero or several axes give no single target, so nothing runs, including the label
			// reposition.
			if (plotDefinitionResult.PlotDefinition.ValueAxisSettings.Length != 1)
			{
				return;
			}
			var valueAxisSettings = plotDefinitionResult.PlotDefinition.ValueAxisSettings[0];
			var valueAxisKey = valueAxisSettings.Key;
			// When the only axis is already visible, a secondary axis with a new key is added
			// instead; command.Position is not passed to that process.
			if (plotPageObjectResult.Package.IsValueAxisVisible(valueAxisKey))
			{
				commandContext.Run(
					new ChangePlotDefinitionProcess(
						command.PlotDefinitionKey,
						new AddSecondaryValueAxisProcess(_valueAxisKeyGenerator.GetNext(), _customizationDuplication)));
			}
			else if (valueAxisSettings.Position == command.Position)
			{
				commandContext.Run(
					new ChangePlotDefinitionProcess(
						command.PlotDefinitionKey,
						new ShowValueAxisProcess(valueAxisKey, _preferences)));
			}
			else
			{
				// Example: the one axis is hidden at Left and the command asks for Right, so one
				// change sets its position to Right and then shows it, both inside the same plot
				// definition change.
				commandContext.Run(
					new ChangePlotDefinitionProcess(
						command.PlotDefinitionKey,
						CompositeProcess.Create(
							[
								new SetValueAxisPositionProcess(valueAxisKey, command.Position),
								new ShowValueAxisProcess(valueAxisKey, _preferences)
							])));
			}
		}
		else
		{
			// An explicit key must match an axis of this definition; an unknown key ends the
			// command silently.
			var valueAxisSettings = plotDefinitionResult.PlotDefinition.ValueAxisSettings.FirstOrDefault(x => x.Key == command.ValueAxisKey.Value);
			if (valueAxisSettings == null)
			{
				return;
			}
			// A given axis at a different position is neither moved nor shown, and the label
			// reposition below is skipped as well.
			if (valueAxisSettings.Position != command.Position)
			{
				return;
			}
			commandContext.Run(
				new ChangePlotDefinitionProcess(
					command.PlotDefinitionKey,
					new ShowValueAxisProcess(command.ValueAxisKey.Value, _preferences)));
		}
		// Reached only after one of the axis processes has run, and run as a separate step after
		// it, scoped to the same plot definition key.
		commandContext.Run(new RepositionSeriesLabelProcess(command.PlotDefinitionKey));
	}
}
