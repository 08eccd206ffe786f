/*
 * Runs the value axis processes (hide, show, add secondary and remove) on a line chart in a
 * session project pipeline, and checks the plot definition and its style customizations after each
 * push. Each step reads the chart's current plot from the inspector and wraps the axis process in
 * a ChangePlotDefinitionProcess keyed by that plot. It resolves that against the current project
 * and pushes the new project, so the next read sees the change. A hidden axis shows up both in its
 * settings and in the latest line thickness and visibility customizations that target it.
 */
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.OakCore.Session;

/// <summary>
/// A chart's value axis hidden, shown and removed over the session's project pipeline, through the
/// plot definition processes the value axis commands run.
/// </summary>
public sealed class ValueAxisVisibilityTests
{
    /// <summary>
    /// Reads the plot definition from the chart's latest result. The cast fails the test unless the
    /// plot carries a static style, which the style assertions need, and the `!` relies on the
    /// chart being present in the result.
    /// </summary>
    private static IStaticStylePlotDefinition PlotOf(ResultInspector inspector, PageObjectKey chart) =>
        Assert.IsAssignableFrom<IStaticStylePlotDefinition>(inspector.FindPageObjectResult<ChartObjectResult>(chart)!.ChartObject.Structure.PlotDefinition);

    /// <summary>
    /// The plot key is read from the latest result on every call, so each run acts on the plot as
    /// the previous push left it. The process is resolved against the inspector's current project
    /// before it is pushed.
    /// </summary>
    private static void Run(ProjectPipeline pipeline, ResultInspector inspector, PageObjectKey chart, IProcess<IPlotDefinition, IPlotDefinition> process) =>
        pipeline.Push(new ChangePlotDefinitionProcess(PlotOf(inspector, chart).Key, process).Resolve(inspector.GetProject()));

    // The column chart of the session tests drawn as lines: a plot whose style the axis processes write to.
    private static (ProjectPipeline Pipeline, ResultInspector Inspector, PageObjectKey Chart) OpenWithLineChart()
    {
        // Opens a session pipeline, then adds the column chart to its project.
        var (pipeline, inspector) = SessionPipelineTests.Open();
        var (project, chart) = SessionPipelineTests.WithColumnChart(inspector.GetProject());
        project = project.VisitPageObject<ChartObject>(x =>
        {
            var column = x.Structure.PlotDefinition;
            // The line plot takes over the column plot's color key, key, value axis settings and
            // series, so axis keys taken after the swap match the column's and only the plot kind
            // changes.
            IPlotDefinition line = LinePlotDefinition.CreateVertical(column.ColorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
                .WithKey(column.Key).WithValueAxisSettings(column.ValueAxisSettings).WithSeries(column.Series);
            return x.WithStructure(x.Structure.WithPlotDefinition(line));
        });
        // Pushed once so the inspector's results already hold the line chart before any axis
        // process runs.
        pipeline.Push(project);
        return (pipeline, inspector, chart);
    }

    // The value of the last customization pushed for the target: the one the axis is drawn with.
    private static T Latest<T>(StaticCustomizationStack<T> stack, IStaticCustomizationTarget target) =>
        stack.Customizations.Last(x => x.Target.Equals(target)).Value;

    [Fact]
    public void Hiding_the_only_value_axis_keeps_it_without_line_and_labels_and_showing_it_brings_back_its_automatic_step()
    {
        var (pipeline, inspector, chart) = OpenWithLineChart();
        // The line chart starts with exactly one value axis, the primary, and its key identifies
        // it through hiding and showing.
        var axis = Assert.Single(PlotOf(inspector, chart).ValueAxisSettings);

        // Hiding removes nothing: the same single axis remains, and the hiding is recorded in its
        // scale and in style customizations.
        Run(pipeline, inspector, chart, new HideValueAxisProcess(axis.Key));

        var plot = PlotOf(inspector, chart);
        var hidden = Assert.Single(plot.ValueAxisSettings);
        Assert.Equal(axis.Key, hidden.Key);
        // Its scale was all automatic: the step is pinned to a manual zero, the mark of a hidden axis.
        Assert.Equal((SettingMode.Manual, 0d), (hidden.MajorValue.Mode, hidden.MajorValue.Value));
        // Hiding pushes a zero line thickness, and false visibility for the labels and the title,
        // as the latest customizations for this axis's targets.
        Assert.Equal(0d, Latest(plot.Style.LineThickness, new SingleValueAxisCustomizationTarget(axis.Key)));
        Assert.False(Latest(plot.Style.Visibility, new ValueAxisLabelCustomizationTarget(axis.Key)));
        Assert.False(Latest(plot.Style.Visibility, new ValueAxisTitleLabelCustomizationTarget(axis.Key)));

        // Showing takes the line thickness from the plot preferences. The fake answers
        // ValueAxisThickness with 0.75, which is the thickness expected once the axis is shown.
        var preferences = FakeHost.Create<IPlotPreferenceConfiguration>(("ValueAxisThickness", 0.75));
        Run(pipeline, inspector, chart, new ShowValueAxisProcess(axis.Key, preferences));

        plot = PlotOf(inspector, chart);
        var shown = Assert.Single(plot.ValueAxisSettings);
        Assert.True(shown.ShowAxis);
        // The manual zero step set by hiding goes back to automatic, the mode the axis had before
        // it was hidden.
        Assert.Equal(SettingMode.Automatic, shown.MajorValue.Mode);
        Assert.Equal(0.75, Latest(plot.Style.LineThickness, new SingleValueAxisCustomizationTarget(axis.Key)));
        Assert.True(Latest(plot.Style.Visibility, new ValueAxisLabelCustomizationTarget(axis.Key)));
    }

    [Fact]
    public void Removing_a_value_axis_drops_the_secondary_one_but_only_hides_the_last()
    {
        var (pipeline, inspector, chart) = OpenWithLineChart();
        // Only the primary axis exists before the secondary is added.
        var primary = Assert.Single(PlotOf(inspector, chart).ValueAxisSettings);
        // A secondary axis added as the add-secondary-axis command adds it: the primary mirrored.
        var secondary = ValueAxisKey.CreateUnique();
        // The secondary's key is made here so the same key can remove it later.
        Run(pipeline, inspector, chart, new AddSecondaryValueAxisProcess(secondary, new CustomizationDuplication()));
        Assert.Equal(2, PlotOf(inspector, chart).ValueAxisSettings.Length);

        // Removing the secondary deletes its settings, which leaves only the primary.
        Run(pipeline, inspector, chart, new RemoveValueAxisProcess(secondary));

        Assert.Equal(primary.Key, Assert.Single(PlotOf(inspector, chart).ValueAxisSettings).Key);

        // Removing the last remaining axis does not leave the plot without one. The axis is kept
        // and hidden instead, as the zero thickness and invisible labels below show.
        Run(pipeline, inspector, chart, new RemoveValueAxisProcess(primary.Key));

        var plot = PlotOf(inspector, chart);
        Assert.Equal(primary.Key, Assert.Single(plot.ValueAxisSettings).Key);
        Assert.Equal(0d, Latest(plot.Style.LineThickness, new SingleValueAxisCustomizationTarget(primary.Key)));
        Assert.False(Latest(plot.Style.Visibility, new ValueAxisLabelCustomizationTarget(primary.Key)));
    }
}
