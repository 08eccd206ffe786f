/*
 * Checks that EnforceAllowOverflow changes a chart structure's value, so that a comparison by
 * Equals sees whether its value axes may overflow.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Xunit;

namespace Dratanor.Tests.OakCore.Charts;

/// <summary>
/// The chart's overflow flag is pushed into its value axes as the project's main process does before a chart is drawn.
/// </summary>
public sealed class ChartOverflowTests
{
    [Fact]
    public void A_chart_structure_whose_axes_are_let_overflow_is_no_longer_equal_to_the_one_kept_inside()
    {
        // One left value axis with its own key gives the overflow flag an axis to reach.
        var axis = ValueAxisSettings.CreateDefault(Position.Left).WithKey(ValueAxisKey.CreateUnique());
        var definition = ClusteredColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
                UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            .WithKey(PlotDefinitionKey.CreateUnique()).WithValueAxisSettings([axis]);
        // Forcing overflow off first makes the second call below the only difference between the
        // two values.
        var inside = ChartStructure.Create(definition, DimensionDirection.Column).EnforceAllowOverflow(false);

        // Allowing overflow must yield a structure unequal to the one kept inside.
        Assert.False(inside.EnforceAllowOverflow(true).Equals(inside));
    }
}
