/*
 * Builds a ChartModifier from a legacy migration type, and raises too-thin line thickness
 * customizations on a static plot style to a floor value. Migrate folds the category axis settings
 * into the plot definition when it supports them, then creates the modifier with the legacy
 * modifier core. UpdateMinimumLineThicknessForSvg rebuilds the thickness stack through
 * UpdateCustomizationLineThicknessForSvg and writes it back through the style and then the plot
 * definition.
 */
using System;
using System.Linq;

using Dratanor.Foundation.Linq;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Migrators;

public static class ChartModifierMigrator
{
    public static ChartModifier Migrate(IChartModifierMigrationType type)
    {
        var plotDefinition = type.PlotDefinition;

        // Plot definitions without a category axis keep their definition, and
        // type.CategoryAxisSettings is then not used.
        if (plotDefinition is IPlotDefinitionWithCategoryAxis axis)
            plotDefinition = axis.WithCategoryAxis(type.CategoryAxisSettings);

        return
        (
            (ChartModifier)ChartModifier
                .Create(plotDefinition)
                .WithModifierCore(type.ModifierCore)
        );
    }
    
    public static IPlotDefinition UpdateMinimumLineThicknessForSvg(IStaticStylePlotDefinition plotWithStyle)
    {
        // The chain builds a new stack with every customization passed through the floor in its
        // original order, puts it into the style as its line thickness, then puts that style into
        // the plot definition; other style settings stay as they were.
        return
        (
            plotWithStyle.Style
                .Pipe((v) => new StaticCustomizationStack<double>
                    ([
                        ..v.LineThickness.Customizations
                            .Select(UpdateCustomizationLineThicknessForSvg)
                    ]))
                .Pipe(plotWithStyle.Style.WithLineThickness)
                .Pipe(plotWithStyle.WithStyle)
        );
    }
    
    /// <summary>
    /// Serves as both the threshold and the replacement value.
    /// </summary>
    private const Double c_defaultLineThickness = 0.25;
    
    /// <summary>
    /// Only the value changes and the target is kept. For example, 0.1 becomes 0.25, while 0.25 and
    /// 1.0 stay as they are.
    /// </summary>
    private static StaticCustomization<Double> UpdateCustomizationLineThicknessForSvg(StaticCustomization<Double> customization)
    {
        return
        (
            customization.Value < c_defaultLineThickness
                ? customization.WithValue(c_defaultLineThickness)
                : customization
        );
    }
}
