/*
 * Drives the chart toolbox's plot type picker in a composed window and checks the chart's resolved
 * plot type, the undo history and the warnings it raises. PlotTypeOf resolves the plot definition
 * key of the page's only chart through the inspector. Pick opens the toolbox for the chart and
 * checks that the picker starts at the chart's current type. It then swaps in a recording
 * ClosePopupCommand and executes the change. Toolboxes and notifications are switched on before
 * the chart is added.
 */
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The chart toolbox's plot type picker, in the toolbox its selection handler makes, changes the chart through the
/// window's command container.
/// </summary>
public sealed class ChartTypePickerTests
{
    /// <summary>
    /// Single() requires exactly one chart on the page; the result is null when the inspector
    /// cannot resolve a plot type.
    /// </summary>
    private static PlotType? PlotTypeOf(ComposedWindow window) => window.Get<IPlotDefinitionInspector>().ResolvePlotType(
        window.Page.Objects.OfType<ChartObject>().Single().Structure.PlotDefinition.Key);

    // A plot type picked in the picker the chart's toolbox opens with; the picked type closes its popup.
    private static void Pick(ComposedWindow window, PageObjectKey chart, PlotType plotType)
    {
        var picker = window.ChartToolbox(chart).PlotTypeProperty;
        // Comparing against the chart's type before the pick shows that the picker reflects the
        // current chart, not a default.
        Assert.Equal(PlotTypeOf(window), picker.SelectedPlotType);
        var closed = false;
        // The command must be replaced before ChangePlotTypeCommand runs, or the close could not
        // be observed.
        picker.ClosePopupCommand = new RelayCommand(() => closed = true);
        Assert.Contains(plotType, picker.PlotTypes);
        picker.ChangePlotTypeCommand.Execute(plotType);
        Assert.True(closed);
    }

    [Fact]
    public void A_column_chart_picked_as_a_line_plot_becomes_one_in_one_step_that_undo_takes_back()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseToolboxes();
        window.UseNotifications();
        var (chart, _) = WindowCommandTests.AddChart(window);
        Assert.Equal(PlotType.ClusteredColumn, PlotTypeOf(window));

        Pick(window, chart.Key, PlotType.LinePlot);

        // A history count of 1 means the change is a single undo step, so the one Undo below
        // restores the column type.
        Assert.Equal((PlotType.LinePlot, 1), (PlotTypeOf(window), window.History.CurrentCount));
        window.History.Undo();
        Assert.Equal(PlotType.ClusteredColumn, PlotTypeOf(window));
    }

    [Fact]
    public void A_radar_chart_of_several_categories_picked_as_a_pie_warns_in_the_active_window()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseToolboxes();
        window.UseNotifications();
        // The warning is expected in the active window, so the window is activated before anything
        // is picked.
        window.Activate();
        var (chart, _) = WindowCommandTests.AddChart(window);
        // Picking radar first raises no interface operations, so the one notification below comes
        // only from the radar-to-pie change.
        Pick(window, chart.Key, PlotType.Radar);
        Assert.Empty(window.Interface);

        Pick(window, chart.Key, PlotType.Pie);

        var shown = Assert.IsType<UINotificationOperation>(Assert.Single(window.Interface));
        Assert.Equal(AppNotificationType.Warning, shown.Type);
        // Only the start of the warning text is checked, leaving the rest free to change.
        Assert.StartsWith("Converting a radar chart to a pie chart", shown.Text);
    }
}
