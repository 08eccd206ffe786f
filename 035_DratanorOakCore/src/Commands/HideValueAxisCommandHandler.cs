/*
 * Hides a value axis of a plot, or removes it in one narrow case. Execute finds the plot page
 * object's result and does nothing if there is none. ShouldAxisBeRemoved checks the targeted plot
 * definition's value-axis list and the logical state of its second axis. Execute then runs exactly
 * one process through a plot-definition change, either a removal or a hide.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[TrackMetric("{9946C09C-BA12-43B4-94BC-2B58E649274E}")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<HideValueAxisCommand, ICommandContext>))]
public sealed class HideValueAxisCommandHandler : ICommandHandler<HideValueAxisCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector;

    public HideValueAxisCommandHandler(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// True only when the targeted plot definition has at least two value axes, the target is the
    /// first of them, and the second is not logical. In every other case the axis is only hidden.
    /// </summary>
    private bool ShouldAxisBeRemoved(IPlotPageObjectResult pageObjectResult,
        Modification.Modifiers.ValueAxisKey valueAxisKey, Modification.Modifiers.PlotDefinitionKey plotDefinitionKey)
    {
        // The plot definition checked is the one the processes target.
        var plotDefResult = pageObjectResult.PlotDefinitions.FirstOrDefault(x => x.PlotDefinition.Key == plotDefinitionKey);

        // With zero or one value axes there is nothing to fall back to, so the axis is hidden; an
        // unknown plot definition key also lands here.
        if (plotDefResult == null || plotDefResult.PlotDefinition.ValueAxisSettings.Length <= 1)
        {
            return false;
        }

        // Example: axes [A, B] with target B returns false here, so B is only hidden.
        if (plotDefResult.PlotDefinition.ValueAxisSettings[0].Key != valueAxisKey)
        {
            return false;
        }

        var secondaryValueAxisKey = plotDefResult.PlotDefinition.ValueAxisSettings[1].Key;
        // Example: axes [A, B] with target A and B not logical passes this check, so A is removed.
        if (pageObjectResult.Package.IsValueAxisLogical(secondaryValueAxisKey))
        {
            return false;
        }

        return true;
    }

    public void Execute(HideValueAxisCommand command, ICommandContext commandContext)
    {
        var pageObjectResult = _resultInspector.FindPageObjectResult<IPlotPageObjectResult>(command.PageObjectKey);
        if (pageObjectResult == null)
        {
            return;
        }

        // The return after the removal keeps the hide process from also running on the same axis.
        if (ShouldAxisBeRemoved(pageObjectResult, command.ValueAxisKey, command.PlotDefinitionKey))
        {
            commandContext.Run(
                new ChangePlotDefinitionProcess(
                    command.PlotDefinitionKey, new RemoveValueAxisProcess(command.ValueAxisKey)));
            return;
        }

        commandContext.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey, new HideValueAxisProcess(command.ValueAxisKey)));
    }
}
