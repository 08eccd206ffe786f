/*
 * Shows or hides a value axis of a plot. Execute looks up the plot's page-object result and works
 * on the result's first plot definition. Show requests go through GetShowProcess, and a successful
 * show is followed by a series-label reposition. Hide requests go through GetHideAxisProcess, and
 * ShouldAxisBeRemoved decides whether a primary axis is deleted or only hidden. Whenever a helper
 * returns null, nothing is run and the command ends silently.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("{F8319E02-72EE-429A-A041-BD5EF1E1086E}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetValueAxisVisibilityCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetValueAxisVisibilityCommandHandler(
    IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator,
    IResultInspector resultInspector,
    IPlotPreferenceConfiguration preferences,
    ICustomizationDuplication customizationDuplication)
    : ICommandHandler<SetValueAxisVisibilityCommand, ICommandContext>
{
    private readonly ICustomizationDuplication _customizationDuplication = customizationDuplication;
    private readonly IPlotPreferenceConfiguration _preferences = preferences;
    private readonly IResultInspector _resultInspector = resultInspector;
    /// <summary>
    /// The key generator is used only when a new secondary axis has to be created.
    /// </summary>
    private readonly IUniqueKeyGenerator<ValueAxisKey> _valueAxisKeyGenerator = valueAxisKeyGenerator;

    /// <summary>
    /// Builds the hide step, which is either a removal or a plain hide, wrapped in a plot
    /// definition change.
    /// </summary>
    private ChangePlotDefinitionProcess? GetHideAxisProcess(
        SetValueAxisVisibilityCommand command,
        PlotDefinitionResult plotDefinitionResult,
        IPlotPageObjectResult pageObjectResult)
    {
        // A hide request with no axis key has nothing to act on, so no process is built.
        if (!command.ValueAxisKey.HasValue)
        {
            return null;
        }

        // Example: settings [A, B] and the command hides A while B is not logical, so A is removed
        // instead of hidden.
        if (ShouldAxisBeRemoved(pageObjectResult, command.ValueAxisKey.Value))
        {
            return new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new RemoveValueAxisProcess(command.ValueAxisKey.Value));
        }

        return new ChangePlotDefinitionProcess(
            command.PlotDefinitionKey,
            new HideValueAxisProcess(command.ValueAxisKey.Value));
    }

    /// <summary>
    /// Builds the show step: a keyless command targets the secondary axis, and a keyed command
    /// re-shows that axis if it sits at the requested position.
    /// </summary>
    private ChangePlotDefinitionProcess? GetShowProcess(
        SetValueAxisVisibilityCommand command,
        PlotDefinitionResult plotDefinitionResult,
        IPlotPageObjectResult pageObjectResult)
    {
        // show secondary value axes
        if (!command.ValueAxisKey.HasValue)
        {
            // The keyless path only works when the plot has exactly one axis setting; with zero or
            // two or more settings nothing happens.
            if (plotDefinitionResult.PlotDefinition.ValueAxisSettings.Length != 1)
            {
                return null;
            }

            var hiddenSecondaryAxis = plotDefinitionResult.PlotDefinition.ValueAxisSettings[0];

            var valueAxisKey = hiddenSecondaryAxis.Key;
            // If the package reports the only axis as visible, showing a secondary axis means
            // adding a new one under a freshly generated key.
            var axisOccupiedBySeries = pageObjectResult.Package.IsValueAxisVisible(valueAxisKey);
            if (axisOccupiedBySeries)
            {
                // add a new secondary axis
                return new ChangePlotDefinitionProcess(
                    command.PlotDefinitionKey,
                    new AddSecondaryValueAxisProcess(_valueAxisKeyGenerator.GetNext(), _customizationDuplication));
            }

            // The hidden axis already sits at the requested position, so a plain show is enough.
            if (hiddenSecondaryAxis.Position == command.Position)
            {
                return new ChangePlotDefinitionProcess(
                    command.PlotDefinitionKey,
                    new ShowValueAxisProcess(valueAxisKey, _preferences));
            }

            // Otherwise the axis is moved first and then shown; the composite runs both steps
            // inside a single plot definition change.
            return new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                CompositeProcess.Create<IPlotDefinition>(
                [
                    new SetValueAxisPositionProcess(valueAxisKey, command.Position),
                    new ShowValueAxisProcess(valueAxisKey, _preferences)
                ]));
        }

        // show primary hidden axis
        var hiddenValueAxisSetting = plotDefinitionResult.PlotDefinition.ValueAxisSettings.FirstOrDefault(x => x.Key == command.ValueAxisKey.Value);
        // No axis setting matches the given key, so there is nothing to show.
        if (hiddenValueAxisSetting == null)
        {
            return null;
        }

        // The request is ignored when its position differs from the axis's current one; this path
        // never moves a keyed axis.
        if (hiddenValueAxisSetting.Position != command.Position)
        {
            return null;
        }

        return new ChangePlotDefinitionProcess(
            command.PlotDefinitionKey,
            new ShowValueAxisProcess(command.ValueAxisKey.Value, _preferences));
    }

    /// <summary>
    /// Returns true only when the plot has at least two axis settings, the key is the first
    /// setting, and the package reports the second setting as not logical.
    /// </summary>
    private bool ShouldAxisBeRemoved(
        IPlotPageObjectResult pageObjectResult,
        ValueAxisKey valueAxisKey)
    {
        // This reads PlotDefinitions[0] from the page-object result, the same element that Execute
        // uses.
        var plotDefinitionResult = pageObjectResult.PlotDefinitions[0];

        // A single axis is never removed, only hidden, so the plot always keeps at least one axis
        // setting.
        if (plotDefinitionResult.PlotDefinition.ValueAxisSettings.Length <= 1)
        {
            return false;
        }

        // not the primary value axis
        if (plotDefinitionResult.PlotDefinition.ValueAxisSettings[0].Key != valueAxisKey)
        {
            return false;
        }

        // The index 1 access is safe here because the length check above guarantees at least two
        // settings.
        var secondaryValueAxisKey = plotDefinitionResult.PlotDefinition.ValueAxisSettings[1].Key;
        var isSecondarySecondaryValueAxisLogical = pageObjectResult.Package.IsValueAxisLogical(secondaryValueAxisKey);

        return !isSecondarySecondaryValueAxisLogical;
    }

    public void Execute(SetValueAxisVisibilityCommand command, ICommandContext commandContext)
    {
        // An unknown page-object key, or a page object without a plot result, makes the command a
        // no-op.
        var pageObjectResult = _resultInspector.FindPageObjectResult<IPlotPageObjectResult>(command.PageObjectKey);
        if (pageObjectResult == null)
        {
            return;
        }

        // The first plot definition of the result is used, not a lookup by
        // command.PlotDefinitionKey.
        var plotDefinitionResult = pageObjectResult.PlotDefinitions[0];

        if (command.Show)
        {
            var showProcess = GetShowProcess(command, plotDefinitionResult, pageObjectResult);
            if (showProcess == null)
            {
                return;
            }

            commandContext.Run(showProcess);
            // Labels are repositioned only after a show; the hide path runs its single process and
            // stops there.
            commandContext.Run(new RepositionSeriesLabelProcess(command.PlotDefinitionKey));
        }
        else
        {
            var hideProcess = GetHideAxisProcess(command, plotDefinitionResult, pageObjectResult);
            if (hideProcess == null)
            {
                return;
            }

            commandContext.Run(hideProcess);
        }
    }
}
