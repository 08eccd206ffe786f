/*
 * Builds a plot's category axis from an annotated syntax tree. It finds the axis node that belongs
 * to a plot, turns each category's data value into an axis definition whose kind follows the
 * runtime type of the axis configuration, and assembles the axis visual from style properties, a
 * title and per-category labels. Values and labels arrive as dictionaries keyed by category index.
 * IntDictionaryToArray turns them into arrays indexed from 0 to the largest key, with a filler
 * value in any gaps. The definition path and the visual path are separate public entry points, and
 * neither calls the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Modules;
using DayOfWeek = System.DayOfWeek;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

public static class CategoryAxisModule {
    /// <summary>
    /// Searches only the direct children of rootPath and returns the first axis node whose Producer
    /// equals the plot's Producer, or null when none matches.
    /// </summary>
    public static SyntaxNodePath<CategoryAxisAnnotation> FindCategoryAxisNode(
        IPlotSyntaxAnnotation plotAnnotation,
        ISyntaxNodePath rootPath) =>
        rootPath.GetDirectDescendents<CategoryAxisAnnotation>()
            .FirstOrDefault(x => x.Annotation.Producer == plotAnnotation.Producer);

    /// <summary>
    /// Chooses the definition by testing the configuration against four concrete types in turn; any
    /// other type reaches the NotSupportedException at the end. Each entry in categories maps a
    /// category index to the node whose data holds that category's value.
    /// </summary>
    public static ICategoryAxisDefinition CreateCategoryAxisDefinition(
        ICategoryAxisConfiguration categoryAxisConfiguration,
        SyntaxTreeRenderer renderer,
        ISyntaxPackageResult package,
        ImmutableDictionary<int, ISyntaxNodePath> categories,
        ImmutableDictionary<int, SyntaxNodePath<CategoryLabelAnnotation>> labels) {

        var rootPath = new SyntaxNodePath(package.SyntaxTree.RootNode);

        // The first plot annotation anywhere in the tree supplies plot-wide flags. When there is
        // none, plotConfiguration is null and the flags read from it below fall back to false.
        var chartNode = rootPath.GetDescendents<IPlotSyntaxAnnotation>().FirstOrDefault();
        var plotConfiguration = chartNode?.Annotation.PlotConfiguration;

        // Plain categories keep their raw Text. A missing data value and a gap in the index range
        // both become Text.Empty, so the array has no nulls.
        if (categoryAxisConfiguration is CategoryAxisConfiguration categoryAxisAssembly) {

            return new CategoryAxisDefinition(
                categories.ToImmutableDictionary(
                        x => x.Key,
                        x => GetCategoryValue(x.Value, categoryAxisConfiguration, package)
                            .Pipe(value => value ?? Text.Empty))
                    .Pipe(x => IntDictionaryToArray(x, Text.Empty)),
                categoryAxisAssembly.PointDistribution);
        }

        // A value counts as numeric only when it is a single NumberRun inline. Null data, other
        // text and index gaps all become NaN.
        if (categoryAxisConfiguration is ValueCategoryAxisConfiguration valueCategoryAxis) {

            var values = IntDictionaryToArray(
                categories.ToImmutableDictionary(
                    x => x.Key,
                    x => GetCategoryValue(x.Value, categoryAxisConfiguration, package)
                        .Pipe(value => {
                            if (value is not null && value.IsSingleInline<NumberRun>(out var number)) {
                                return number.Number.Value;
                            }
                            return double.NaN;
                        })),
                double.NaN);

            return new ValueCategoryAxisDefinition(
                values,
                valueCategoryAxis.MinValue,
                valueCategoryAxis.MaxValue,
                valueCategoryAxis.MajorValue,
                CreateCategoryLabelTemplate(labels.Values, renderer, package));
        }

        // Null data stays null here instead of being converted, and index gaps are also filled
        // with null.
        if (categoryAxisConfiguration is DateCategoryAxisConfiguration dateCategoryAxis) {
            var dates = categories.ToImmutableDictionary(
                x => x.Key,
                x => {
                    var value = GetCategoryValue(x.Value, categoryAxisConfiguration, package);
                    if (value is null) {
                        return null;
                    }
                    return value.Pipe(v => CalculationModule.DateFromData(v));
                });

            // Date labels come from the first direct axis child of the root. They do not come from
            // the labels parameter, and this lookup does not match on producer.
            var definition = rootPath.GetDirectDescendents<CategoryAxisAnnotation>().FirstOrDefault();
            var labelsPath = definition?.GetDirectDescendents<CategoryLabelAnnotation>()
                             ?? Array.Empty<SyntaxNodePath<CategoryLabelAnnotation>>();

            // The first day of week comes from the closest ChartAnnotation and falls back to
            // Monday.
            var dateDefinition = new DateCategoryAxisDefinition(
                IntDictionaryToArray(dates, default(DateTime?)),
                dateCategoryAxis.MinValue,
                dateCategoryAxis.MaxValue,
                CreateCategoryDateLabelTemplate(labelsPath, renderer, package),
                dateCategoryAxis.Granularity,
                rootPath.GetClosestAnnotationOfType<ChartAnnotation>()?.FirstDayOfWeek ?? DayOfWeek.Monday,
                dateCategoryAxis.RequiresDiscretization,
                plotConfiguration?.UseLegacyDateAxisLayout ?? false);

            return dateDefinition;
        }

        if (categoryAxisConfiguration is MekkoCategoryAxisConfiguration mekkoCategoryAxis) {
            // Widths are read through the size constraint instead of the category value
            // constraint. With MekkoWidthFromSum set, unusable values and gaps become NaN;
            // otherwise they become 1. For example, keys {0,2} holding 5 and 3 give [5, 1, 3]
            // without the flag and [5, NaN, 3] with it.
            var useSumForWidthCalculations = plotConfiguration?.MekkoWidthFromSum ?? false;
            var defaultValue = useSumForWidthCalculations ? double.NaN : 1;
            var mekkoCategoryAxisDefinition = new MekkoCategoryAxisDefinition(
                IntDictionaryToArray(
                    categories.ToImmutableDictionary(
                        x => x.Key,
                        x => GetSpecialCategoryValue(x.Value, mekkoCategoryAxis.CategorySizeValueConstraint, package)
                             .Pipe(value => {
                                 if (value is not null && value.IsSingleInline<NumberRun>(out var number)) {
                                     return number.Number.Value;
                                 }
                                 return defaultValue;
                             })),
                    defaultValue));
            return mekkoCategoryAxisDefinition;
        }

        throw new NotSupportedException($"{categoryAxisConfiguration} is not supported.");
    }

    public static ICategoryAxisVisual CreateCategoryAxisVisual(
        SyntaxNodePath<CategoryAxisAnnotation> nodePath,
        ISyntaxPackageResult package,
        SyntaxTreeRenderer renderer,
        ImmutableArray<ChartLabel> categoryLabels) {
        // Identifies the axis by pairing the annotation's producer with its node path.
        var categoryAxisIdentifier = new SyntaxNodeIdentifier(nodePath.Annotation.Producer, nodePath);
        // Fill, tick position, line thickness and z-order are all resolved from properties on the
        // axis node itself.
        var categoryAxisStyle = ResolveCategoryAxisStyle(nodePath, package);
        var axisConfiguration = nodePath.Annotation.CategoryAxisConfiguration;
        // The title is harvested with a resolver built fresh from the package, not with one passed
        // in by the caller.
        var axisTitle = AxisTitleModule.HarvestAxisTitle(nodePath, SyntaxPropertyResolver.From(package), renderer);
        var categoryAxisVisual = new CategoryAxisVisual(
            categoryAxisStyle,
            axisConfiguration,
            categoryAxisIdentifier,
            axisTitle,
            categoryLabels);
        return categoryAxisVisual;
    }

    public static ICategoryAxisVisual? HarvestCategoryAxisVisual(
        IPlotSyntaxAnnotation plotAnnotation,
        ISyntaxPackageResult package,
        SyntaxTreeRenderer renderer,
        ImmutableDictionary<int, SyntaxNodePath<CategoryLabelAnnotation>> labels) {
        var rootPath = new SyntaxNodePath(package.SyntaxTree.RootNode);
        // Returns null when the tree has no axis node for this plot's producer.
        var categoryAxisNode = CategoryAxisModule.FindCategoryAxisNode(plotAnnotation, rootPath);
        if (categoryAxisNode is null) {
            return null;
        }
        return CategoryAxisModule.HarvestCategoryAxisVisual(categoryAxisNode, package, renderer, labels);
    }

    public static ICategoryAxisVisual? HarvestCategoryAxisVisual(
        SyntaxNodePath<CategoryAxisAnnotation> categoryAxisNode,
        ISyntaxPackageResult package,
        SyntaxTreeRenderer renderer,
        ImmutableDictionary<int, SyntaxNodePath<CategoryLabelAnnotation>> labels) {
        var categoryAxisConfiguration = categoryAxisNode.Annotation.CategoryAxisConfiguration;
        // The visual is skipped only when both the axis and its labels are hidden. If either one
        // is shown, the whole visual is built.
        if (!categoryAxisConfiguration.Show && !categoryAxisConfiguration.ShowLabels) {
            return null;
        }
        var properties = SyntaxPropertyResolver.From(package);
        // Labels are made dense by index, so a category without a label node gets a null entry.
        var categoryLabels = GetCategoryLabels(labels, properties, renderer);
        var categoryAxisVisual = CategoryAxisModule.CreateCategoryAxisVisual(
            categoryAxisNode, package, renderer, categoryLabels);
        return categoryAxisVisual;
    }

    /// <summary>
    /// Returns a callback that the date axis calls with a date and a label level. It picks the
    /// label node whose Level equals that level and returns null when none exists.
    /// </summary>
    private static ChartLabelDateTemplate CreateCategoryDateLabelTemplate(
        IEnumerable<SyntaxNodePath<CategoryLabelAnnotation>> labels,
        SyntaxTreeRenderer renderer,
        ISyntaxPackageResult package)
        => new((x, level) => {
            var labelNodePath = labels.FirstOrDefault(a => a.Annotation.Level.Equals(level));
            if (labelNodePath is null) {
                return null;
            }
            // Overrides DataProperty on exactly that label node with the date as a DateTimeRun, so
            // the label renders the date being asked for.
            var categoryAxisProperties = SyntaxPropertyResolver.From(package)
                .SetProperty<DataProperty, Text>(
                    Text.FromInline(new DateTimeRun(x, TextStyle.Empty)),
                    new ExactNodeSelector(labelNodePath.Current));
            return ChartLabelModule.CreateChartLabel(labelNodePath, renderer, categoryAxisProperties);
        });

    private static ChartLabelNumberTemplate CreateCategoryLabelTemplate(
        IEnumerable<SyntaxNodePath<CategoryLabelAnnotation>> labels,
        SyntaxTreeRenderer renderer,
        ISyntaxPackageResult package)
    {
        // Only the first label in enumeration order is used as the number template. With no labels
        // the template is Empty.
        var labelNodePath = labels.FirstOrDefault();
        if (labelNodePath is not null)
        {
            return ChartLabelNumberTemplate.Create(
                labelNodePath,
                SyntaxPropertyResolver.From(package),
                package.AmbientContext,
                package.Properties,
                package.Calculations,
                renderer);
        }

        return ChartLabelNumberTemplate.Empty;
    }

    private static ImmutableArray<ChartLabel?> GetCategoryLabels(
        ImmutableDictionary<int, SyntaxNodePath<CategoryLabelAnnotation>> labelNodes,
        ISyntaxPropertyResolver properties,
        SyntaxTreeRenderer renderer) {
        // This early return also guards Max below, which would throw on an empty key set.
        if (labelNodes.IsEmpty()) {
            return ImmutableArray<ChartLabel?>.Empty;
        }
        var maxCount = labelNodes.Keys.Max();
        // Capacity is exactly maxCount + 1 because MoveToImmutable throws unless Count equals
        // Capacity. The loop adds one entry per index to keep that true. For example, keys {0,2}
        // give [label0, null, label2].
        var categoryLabels = ImmutableArray.CreateBuilder<ChartLabel?>(maxCount + 1);
        for (int i = 0; i <= maxCount; i++) {
            ChartLabel? label = null;
            if (labelNodes.TryGetValue(i, out var nodePath)) {
                label = ChartLabelModule.CreateChartLabel(nodePath, renderer, properties);
            }
            categoryLabels.Add(label);
        }
        return categoryLabels.MoveToImmutable();
    }

    private static Text? GetCategoryValue(
        ISyntaxNodePath plotPath,
        ICategoryAxisConfiguration categoryAxisConfiguration,
        ISyntaxPackageResult package) {
        // The lookup uses the configuration's own category value constraint. The result is null
        // when the package finds no value.
        var constraint = categoryAxisConfiguration.CategoryValueConstraint;
        return package.GetDataValue(plotPath, constraint);
    }

    private static Text? GetSpecialCategoryValue(
        ISyntaxNodePath plotPath,
        DataPointerConstraint constraint,
        ISyntaxPackageResult package) {
        // Takes the constraint directly so that callers can read a value other than the category
        // value, such as the Mekko size.
        return package.GetDataValue(plotPath, constraint);
    }

    /// <summary>
    /// Fills every index from 0 to the largest key, taking stored values where present and
    /// emptyValue elsewhere. For example, keys {1,3} holding a and b give [empty, a, empty, b].
    /// Negative keys fall outside the range and are dropped.
    /// </summary>
    private static ImmutableArray<T> IntDictionaryToArray<T>(ImmutableDictionary<int, T> dictionary, T emptyValue) {
        if (dictionary.IsEmpty()) {
            return ImmutableArray<T>.Empty;
        }
        var max = dictionary.Keys.Max();
        return Enumerable.Range(0, max + 1)
            .Select(i => dictionary.TryGetValue(i, out var value) ? value : emptyValue)
            .ToImmutableArray();
    }

    private static CategoryAxisStyle ResolveCategoryAxisStyle(
        ISyntaxNodePath nodePath,
        ISyntaxPackageResult properties) {
        // All four style values are resolved for the axis node from the package's property data.
        var order = properties.ResolveValue<int, ZOrderProperty>(nodePath);
        var fill = properties.ResolveValue<Color, FillProperty>(nodePath);
        var tickmarkProperties = properties.ResolveValue<TickmarkPosition, TickmarkPositionProperty>(nodePath);
        var thickness = properties.ResolveValue<double, LineThicknessProperty>(nodePath);
        return new CategoryAxisStyle(fill, tickmarkProperties, thickness, order);
    }
}
