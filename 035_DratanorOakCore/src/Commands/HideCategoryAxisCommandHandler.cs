/*
 * Hides the category axis of a plot definition. A single ChangePlotDefinitionProcess is run that
 * applies two edits together: the category axis line thickness is set to zero, and every category
 * label is made invisible.
 */
using Dratanor.Analytics;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Handler for <see cref="HideCategoryAxisCommand"/> commands.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("60a58470-295f-43b7-a990-249480e861ce")]
    public sealed class HideCategoryAxisCommandHandler : ICommandHandler<HideCategoryAxisCommand, ICommandContext>
    {
        /// <inheritdoc />
        public void Execute(HideCategoryAxisCommand command, ICommandContext ctx)
        {
            var categoryAxisCustomizationTarget = new CategoryAxisCustomizationTarget();
            var categoryLabelCustomizationTarget = new AllCategoryLabelCustomizationTarget();
            // Despite its name, setLineThickness also hides the labels. CompositeProcess bundles
            // both edits, so they are applied to the plot definition in one run through the
            // context.
            ChangePlotDefinitionProcess setLineThickness = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, CompositeProcess.Create(
                new SetStaticLineThicknessProcess(0, categoryAxisCustomizationTarget),
                new SetLabelVisibilityProcess(false, categoryLabelCustomizationTarget)
                ));
            ctx.Run(setLineThickness);
        }
    }
}
