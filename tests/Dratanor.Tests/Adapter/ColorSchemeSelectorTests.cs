using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.WebApi.Models;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The chart toolbox's colour scheme selector offers the project's schemes and applies the one picked to the chart.
/// </summary>
public sealed class ColorSchemeSelectorTests
{
    [Fact]
    public void A_charts_toolbox_offers_the_projects_schemes_and_a_pick_sets_the_charts_in_one_step_undo_takes_back()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseToolboxes();
        var (chart, _) = WindowCommandTests.AddChart(window);
        var sea = new CustomColorScheme(ResourceItemKey.CreateUnique(), "Sea", [Color.FromRgb(0, 60, 120), Color.FromRgb(0, 160, 200)]);
        window.Pipeline.Push(new AddColorSchemesProcess([sea]).Resolve(window.Pipeline.LastResult.Project));
        var selector = window.ChartToolbox(chart.Key).ColorProperty;
        IColorSchemePointer ColorKey() => window.Inspector.FindPageObjectResult<ChartObjectResult>(chart.Key)!.ChartObject.Structure.PlotDefinition.ColorKey;

        // The page's scheme and the project's, each with its swatches; the chart's single colour is neither.
        Assert.Equal([new PageColorSchemePointer(), new CustomColorSchemePointer(sea.Key)], selector.Schemes.Select(x => x.Pointer));
        Assert.Equal(sea.Colors[1], selector.Schemes[1].Colors[1]);
        Assert.Equal(chart.Structure.PlotDefinition.ColorKey, selector.SelectedScheme);

        selector.SelectSchemeCommand.Execute(selector.Schemes[1].Pointer);
        Assert.Equal(new CustomColorSchemePointer(sea.Key), ColorKey());
        Assert.Equal(1, window.History.CurrentCount);

        window.History.Undo();
        Assert.Equal(chart.Structure.PlotDefinition.ColorKey, ColorKey());
        Assert.Equal(ColorKey(), selector.SelectedScheme);
    }
}
