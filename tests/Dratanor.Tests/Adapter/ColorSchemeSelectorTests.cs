using Dratanor.Oak.Core.DocumentManagers;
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

    [Fact]
    public void The_DorbeNor_purple_scheme_colours_a_charts_series_in_the_purples_of_the_branded_swatches()
    {
        // The DorbeNor layer over the limited loader, as the composition stacks them with the Customer_DorbeNor_Norway flag on.
        var purple = new DorbeNorNorwayColorSchemeLoader(new LimitedColorSchemeLoader()).Load()
            .OfType<CustomColorScheme>().Single(x => x.Name == "DorbeNor Purple Color Scheme");
        // The same flag's swatches hold their purple group at 40 to 44, after the primary, grey, yellow, status, orange, rose, tangerine and red groups and the fillers.
        var swatches = new PowerPointDorbeNorNorwayColorCollection();

        Assert.Equal(Enumerable.Range(40, 5).Select(i => (IColorPointer)ColorPointer.FromColor(swatches[i])),
            Enumerable.Range(0, 5).Select(i => purple.GetColor(i, 5)));
    }
}
