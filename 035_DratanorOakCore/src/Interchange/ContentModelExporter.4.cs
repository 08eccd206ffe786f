/*
 * Builds the series section of a plot together with its list of series groups. When every series
 * is visible with a non-manual colour and the plot is not a bar-with-line combo, the result is an
 * auto series definition with no groups. Otherwise one explicit item is emitted per series, in
 * series order, each linked to its data record through the index from InterchangeIdentityMap. At
 * most one group, keyed "g1", is created for stacking, clustering or percent plot types. Series
 * join that group unless they are line overlays or the plot type takes no grouping.
 */
namespace Dratanor.Oak.Core.Interchange;

using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;

public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Series and value-axis settings are read from the snapshot's plot definition, while
    /// type-based choices and label customizations come from the plotDef argument.
    /// </summary>
    private static (IReadOnlyList<global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesGroup>, global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinition) ExportChartSeries(
        Dratanor.Oak.Core.DocumentModel.ChartStructure.Snapshot snapshot,
        IPlotDefinition plotDef,
        Dratanor.Data.Infrastructure.EmbeddedOverridableData data)
    {
        IPlotDefinition p = snapshot.PlotDefinition;
        System.Collections.Immutable.ImmutableArray<Dratanor.Oak.Core.Modification.SeriesDefinition> seriesArr = p.Series.Items;

        bool isLineOverlay = plotDef is StackedBarWithLinePlotDefinition or ClusteredBarWithLinePlotDefinition;
        // All returns true for an empty series array, so a plot with no series that is not a combo
        // takes the auto path.
        bool allAuto = seriesArr.All(s => s.ColorPointer.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual && s.IsVisible);

        if (allAuto && !isLineOverlay)
        {
            // Stacked and clustered types also return no groups on this path.
            return ([], new global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinitionAuto());
        }

        // Percent grouping covers the 100% bar, column, area and mekko types, and the combos group
        // like their bar counterparts. Line, scatter, pie, radar, dumbbell and waterfall types get
        // no group.
        global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode? groupMode = plotDef switch
        {
            StackedColumnPlotDefinition or StackedBarPlotDefinition or StackedAreaPlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Stacked,
            ClusteredColumnPlotDefinition or ClusteredBarPlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Clustered,
            Stacked100ColumnPlotDefinition or Stacked100BarPlotDefinition or Stacked100AreaPlotDefinition or Mekko100PlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Percent,
            StackedBarWithLinePlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Stacked,
            ClusteredBarWithLinePlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Clustered,
            MekkoPlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Stacked,
            _ => null,
        };

        List<global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesGroup> groups = [];
        string? groupKey = null;
        if (groupMode is { } mode)
        {
            // Only one key is ever produced, so every grouped series shares "g1".
            groupKey = "g1";
            groups.Add(new global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesGroup { Key = groupKey, Mode = mode });
        }

        // Both loops look series up with the indexer, so a series key missing from this index
        // makes the lookup throw rather than skip the series.
        IReadOnlyDictionary<Dratanor.Oak.Core.Modification.SeriesKey, int> seriesRecordIndex = InterchangeIdentityMap.BuildSeriesRecordIndex(snapshot, data.Columns, data.Rows);

        // On an all-auto combo the items carry only a record index and, for line-setting series,
        // the Line type; the group list is still returned even though no item names it.
        if (allAuto && isLineOverlay)
        {
            List<global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesItem> items = [];
            for (int i = 0; i < seriesArr.Length; i++)
            {
                Dratanor.Oak.Core.Modification.SeriesDefinition s = seriesArr[i];
                int recordIndex = seriesRecordIndex[s.Key];
                items.Add(new global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesItem
                {
                    RecordIndex = recordIndex,
                    SeriesType = s.Settings is CombineAsLinePlotSeriesSettings ? global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Line : null,
                });
            }
            return (groups, new global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinitionExplicit { Items = items });
        }

        // The first value-axis setting counts as the default axis; with no settings the default is
        // Empty.
        Dratanor.Oak.Core.Modification.Modifiers.ValueAxisKey defaultValueAxisKey = p.ValueAxisSettings.Length > 0
            ? p.ValueAxisSettings[0].Key
            : Dratanor.Oak.Core.Modification.Modifiers.ValueAxisKey.Empty;

        List<global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesItem> explicitItems = [];
        for (int i = 0; i < seriesArr.Length; i++)
        {
            Dratanor.Oak.Core.Modification.SeriesDefinition s = seriesArr[i];

            global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType? seriesType = null;
            string? effectiveGroupKey = groupKey;
            // Line overlay series take the Line type and stay out of the bar group.
            if (isLineOverlay && s.Settings is CombineAsLinePlotSeriesSettings)
            {
                seriesType = global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Line;
                effectiveGroupKey = null;
            }
            else if (plotDef is LinePlotDefinition or ScatterPlotDefinition or PiePlotDefinition or RadarPlotDefinition or DumbbellPlotDefinition)
            {
                effectiveGroupKey = null;
            }

            int recordIndex = seriesRecordIndex[s.Key];

            string axisKey = "auto";
            // With axes A (default) and B, a series on B becomes "secondary", while one on A or on
            // Empty stays "auto". Any non-default axis, including a third, maps to "secondary".
            if (s.ValueAxisKey != Dratanor.Oak.Core.Modification.Modifiers.ValueAxisKey.Empty && s.ValueAxisKey != defaultValueAxisKey)
            {
                axisKey = "secondary";
            }

            global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesColor color = new global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesColorAuto();
            // A manual colour is kept only when ExportColor yields a solid colour; any other
            // result falls back to the auto colour.
            if (s.ColorPointer.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual)
            {
                if (ExportColor(s.ColorPointer.Value) is global::Grunt.Interchange.V1.ContentModel.Definitions.SolidColor sc)
                {
                    color = new global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesColorSingle { Color = sc.Hex };
                }
            }

            // Exploded is true only for an exploded pie series, and null otherwise.
            bool? exploded = s.Settings is PiePlotSeriesSettings piePlotSeriesSettings && piePlotSeriesSettings.Exploded ? true : null;

            string? labelContent = null;
            bool? labelsVisible = null;
            // For both label content and visibility, the first customization aimed at this series
            // wins; plots without static styling leave both null.
            if (plotDef is IStaticStylePlotDefinition staticStylePlot)
            {
                foreach (Dratanor.Oak.Core.Modification.Styling.StaticCustomization<Dratanor.Oak.Core.SyntaxStructure.ILabelCalculation> labelCalc in staticStylePlot.Style.LabelCalculation.Customizations)
                {
                    if (labelCalc.Target is Dratanor.Oak.Core.Modification.Styling.SeriesLabelCustomizationTarget slTarget && slTarget.SeriesKey == s.Key)
                    {
                        labelContent = ExportLabelCalculationType(labelCalc.Value);
                        break;
                    }
                }
                foreach (Dratanor.Oak.Core.Modification.Styling.StaticCustomization<bool> labelVisible in staticStylePlot.Style.Visibility.Customizations)
                {
                    if (labelVisible.Target is Dratanor.Oak.Core.Modification.Styling.SeriesLabelCustomizationTarget svTarget && svTarget.SeriesKey == s.Key)
                    {
                        labelsVisible = labelVisible.Value;
                        break;
                    }
                }
            }

            // Hidden series reach this point because any hidden series makes allAuto false, and
            // their hidden state is carried by Visible.
            explicitItems.Add(new global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesItem
            {
                Key = s.Key.Id.ToString("N"),
                RecordIndex = recordIndex,
                SeriesType = seriesType,
                GroupKey = effectiveGroupKey,
                Visible = s.IsVisible,
                AxisKey = axisKey,
                Color = color,
                Exploded = exploded,
                LabelContent = labelContent,
                LabelsVisible = labelsVisible,
            });
        }

        return (groups, new global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinitionExplicit { Items = explicitItems });
    }
}
