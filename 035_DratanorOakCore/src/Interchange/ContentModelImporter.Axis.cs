/*
 * Copies axis visibility, label, gridline, line-color, tickmark and scale data from an imported
 * plot onto a plot definition and returns the updated definition. The plot's concrete kind decides
 * where the category and value axes are read from. Kinds it does not match fall back to visible
 * axes with no gridlines. Category-axis changes are applied first, then the value-axis list is
 * rebuilt with index 0 as the primary axis and index 1 as the secondary.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;

using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Theming;
using Dratanor.Elements.Primitives;

using Grunt.Chromatics;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    /// <summary>
    /// plotDef is reassigned with each With result, and the final value is returned.
    /// </summary>
    private static IPlotDefinition ApplyPlotAxes(Plot plot, IPlotDefinition plotDef)
    {
        (bool CategoryVisible, bool Gridlines, LinearAxis? Primary, LinearAxis? Secondary) axisData = plot switch
        {
            PlotStandard { Axes: { } standardAxes } => (
                standardAxes.Category?.Visible ?? true,
                standardAxes.Category?.Gridlines?.Visible == true,
                standardAxes.Value as LinearAxis,
                standardAxes.Value1 as LinearAxis
            ),

            PlotNumeric numeric => (true, false, numeric.Axes.Y as LinearAxis, numeric.Axes.X as LinearAxis),

            PlotWaterfall waterfall => (
                waterfall.Axes.Category?.Visible ?? true,
                false,
                waterfall.Axes.Value as LinearAxis,
                null
            ),

            _ => (true, false, null, null)
        };

        var (categoryVisible, gridline, primaryAxis, secondaryAxis) = axisData;
        bool valueVisible = primaryAxis?.Visible ?? true;
        // Labels follow visibility when unset, so a hidden primary axis also hides its labels.
        // With no primary axis, both values are true.
        bool valueShowLabels = primaryAxis?.ShowLabels ?? valueVisible;

        // An explicit ShowLabels on a standard or waterfall category axis wins. Otherwise labels
        // follow categoryVisible, which numeric plots always set to true.
        var plotCategoryShowLabels = plot switch
        {
            PlotStandard { Axes.Category.ShowLabels: { } show } => show,
            PlotWaterfall { Axes.Category.ShowLabels: { } show } => show,
            _ => categoryVisible
        };

        if (plotDef is IPlotDefinitionWithCategoryAxis withCategoryAxis)
        {
            ICategoryAxisSettings categoryAxisSettings = withCategoryAxis.CategoryAxis
                .WithShowAxis(categoryVisible)
                .WithShowLabels(plotCategoryShowLabels);

            // Gridlines and line color need the concrete CategoryAxisSettings type. Other
            // implementations only get show-axis and show-labels.
            if (categoryAxisSettings is CategoryAxisSettings typedSettings)
            {
                categoryAxisSettings = typedSettings.WithGridLines(new GridLines(gridline));

                var catLineColor = plot switch
                {
                    PlotStandard { Axes.Category.LineColor: { } hex } => ParseHexColorPointer(hex),
                    PlotWaterfall { Axes.Category.LineColor: { } hex } => ParseHexColorPointer(hex),
                    _ => (ColorPointer?)null
                };

                // A line color is set only when a hex value is present and parses to a non-null
                // pointer. It is then stored in Manual mode.
                if (catLineColor is not null)
                {
                    categoryAxisSettings = ((CategoryAxisSettings)categoryAxisSettings).WithLineColor(
                        ModableValue<IColorPointer, LinkedColorMode>.Create(catLineColor, LinkedColorMode.Manual));
                }
            }

            plotDef = withCategoryAxis.WithCategoryAxis(categoryAxisSettings);
        }

        // With an empty value-axis list this whole block is skipped, so a secondary axis is not
        // added either.
        if (plotDef.ValueAxisSettings.Length > 0)
        {
            var primarySettings = plotDef.ValueAxisSettings[0]
                .WithShowAxis(valueVisible)
                .WithShowMajorLabels(valueShowLabels);

            if (primaryAxis?.LineThickness is { } thickness)
            {
                primarySettings = primarySettings.WithLineThickness(ModableValue<double>.Manual(thickness));
            }

            // When there is no primary axis, the existing tickmark position and scale are left
            // unchanged.
            if (primaryAxis is not null)
            {
                // Absent or hidden tickmarks become None. An unrecognised position falls back to
                // Outside.
                if (primaryAxis.Tickmarks is { Visible: true } tickmarks)
                {
                    var tickMarkPosition = tickmarks.Position switch
                    {
                        global::Grunt.Interchange.V1.ContentModel.Definitions.TickmarkPosition.Inside => Enums.TickmarkPosition.Inside,
                        global::Grunt.Interchange.V1.ContentModel.Definitions.TickmarkPosition.Outside => Enums.TickmarkPosition.Outside,
                        global::Grunt.Interchange.V1.ContentModel.Definitions.TickmarkPosition.Cross => Enums.TickmarkPosition.Cross,
                        _ => Enums.TickmarkPosition.Outside
                    };

                    primarySettings = primarySettings.WithTickMarkPosition(tickMarkPosition);
                }
                else
                {
                    primarySettings = primarySettings.WithTickMarkPosition(Enums.TickmarkPosition.None);
                }

                primarySettings = ApplyLinearAxisScale(primarySettings, primaryAxis);
            }

            var axisSettings = plotDef.ValueAxisSettings.SetItem(0, primarySettings);

            if (secondaryAxis is not null)
            {
                // An existing secondary axis only receives scale values. Its visibility and labels
                // are not touched.
                if (plotDef.ValueAxisSettings.Length >= 2)
                {
                    var secondarySettings = plotDef.ValueAxisSettings[1];
                    secondarySettings = ApplyLinearAxisScale(secondarySettings, secondaryAxis);
                    axisSettings = axisSettings.SetItem(1, secondarySettings);
                }
                else
                {
                    // The new axis goes opposite the primary, so Left becomes Right and Top
                    // becomes Bottom. Any other position defaults to Right.
                    var position = primarySettings.Position switch
                    {
                        Position.Left => Position.Right,
                        Position.Right => Position.Left,
                        Position.Top => Position.Bottom,
                        Position.Bottom => Position.Top,
                        _ => Position.Right
                    };

                    // Visibility defaults to true, and labels follow visibility when unset.
                    // CreateUnique gives the added axis its own key.
                    var secondarySettings = Oak.Core.Modification.Modifiers.Generation1.Settings.ValueAxisSettings
                        .CreateDefault(position, secondaryAxis.Visible ?? true, secondaryAxis.ShowLabels ?? secondaryAxis.Visible ?? true)
                        .WithKey(ValueAxisKey.CreateUnique());

                    secondarySettings = ApplyLinearAxisScale(secondarySettings, secondaryAxis);
                    // Length is exactly 1 on this branch, so Add places the new axis at index 1.
                    axisSettings = axisSettings.Add(secondarySettings);
                }
            }

            plotDef = plotDef.WithValueAxisSettings(axisSettings);
        }

        return plotDef;
    }
}
