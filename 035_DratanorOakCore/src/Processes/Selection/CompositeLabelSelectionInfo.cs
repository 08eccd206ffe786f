using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// What a composite label selection holds on a plot, per kind of label: the series it labels (in
/// plot order) with their categories and label types, the category labels and the total labels.
/// Selections of a whole kind stand for every member of it: a plain series label (or a plain label
/// of every series, or the plot's labels) for all the plot's categories, the plot's category labels
/// for every category, all totals for both totals of every category. Nested composites are read
/// through.
/// </summary>
public sealed class CompositeLabelSelectionInfo
{
    public sealed record SeriesSelectionInfo(SeriesKey Key, ImmutableArray<StructureDimensionKey> CategoryKeys, ImmutableArray<SeriesLabelType> LabelTypes);

    public sealed record TotalLabelInfo(StructureDimensionKey CategoryKey, TotalLabelType TotalLabelType);

    private readonly int _categoryCount;

    private CompositeLabelSelectionInfo(
        ImmutableArray<SeriesSelectionInfo> seriesInfo,
        ImmutableArray<StructureDimensionKey> categoryKeys,
        ImmutableArray<StructureDimensionKey> categoryLabelInfo,
        bool hasCategoryLabels,
        ImmutableArray<TotalLabelInfo> totalLabelInfos,
        ImmutableArray<SeriesLabelType> seriesLabelTypes,
        int categoryCount)
    {
        SeriesInfo = seriesInfo;
        CategoryKeys = categoryKeys;
        CategoryLabelInfo = categoryLabelInfo;
        HasCategoryLabels = hasCategoryLabels;
        TotalLabelInfos = totalLabelInfos;
        SeriesLabelTypes = seriesLabelTypes;
        _categoryCount = categoryCount;
    }

    /// <summary>
    /// Every category of the plot is labelled by some member.
    /// </summary>
    public bool AllCategories => CategoryKeys.Length == _categoryCount;

    /// <summary>
    /// The categories any member labels (a series' points, a category label or a total), in plot
    /// order.
    /// </summary>
    public ImmutableArray<StructureDimensionKey> CategoryKeys { get; }

    /// <summary>
    /// The categories whose category label is selected, in plot order.
    /// </summary>
    public ImmutableArray<StructureDimensionKey> CategoryLabelInfo { get; }

    public bool HasCategoryLabels { get; }

    public bool HasSeries => !SeriesInfo.IsEmpty;

    public bool HasTotalLabels => !TotalLabelInfos.IsEmpty;

    public ImmutableArray<SeriesSelectionInfo> SeriesInfo { get; }

    public ImmutableArray<SeriesKey> SeriesKeys => SeriesInfo.Select(x => x.Key).ToImmutableArray();

    /// <summary>
    /// The label types of the series' labels, each once, in the order first met.
    /// </summary>
    public ImmutableArray<SeriesLabelType> SeriesLabelTypes { get; }

    public ImmutableArray<TotalLabelInfo> TotalLabelInfos { get; }

    public static CompositeLabelSelectionInfo Create(CompositeLabelSelection composite, PlotSelectionResult plotSelectionResult)
    {
        var categories = plotSelectionResult.Categories.Select(x => x.StructureKey).ToImmutableArray();
        var plotSeries = plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key).ToImmutableArray();

        var seriesPoints = new List<(SeriesKey Series, StructureDimensionKey? Category, SeriesLabelType Type)>();
        var categoryLabels = new List<StructureDimensionKey>();
        var totals = new List<TotalLabelInfo>();
        var hasCategoryLabels = false;

        void Read(ILabelSelection selection)
        {
            switch (selection)
            {
                case CompositeLabelSelection nested:
                    foreach (var member in nested.Selections) Read(member);
                    break;
                case DataPointLabelSelection point:
                    seriesPoints.Add((point.SeriesKey, point.CategoryKey, point.Type));
                    break;
                case SeriesLabelSelection series:
                    AddSeries(series.SeriesKey, series.Type);
                    break;
                case SeriesLabelOfTypeSelection ofType:
                    foreach (var key in plotSeries) AddSeries(key, ofType.Type);
                    break;
                case PlotLabelSelection:
                    foreach (var key in plotSeries) AddSeries(key, SeriesLabelType.Default);
                    break;
                case CategoryLabelSelection category:
                    hasCategoryLabels = true;
                    categoryLabels.Add(category.CategoryKey);
                    break;
                case PlotCategoryLabelSelection or CategoryLevelLabelSelection:
                    hasCategoryLabels = true;
                    categoryLabels.AddRange(categories);
                    break;
                case TotalLabelSelection total:
                    totals.Add(new TotalLabelInfo(total.CategoryKey, total.Type));
                    break;
                case AllTotalLabelsSelection:
                    foreach (var key in categories)
                    {
                        totals.Add(new TotalLabelInfo(key, TotalLabelType.Positive));
                        totals.Add(new TotalLabelInfo(key, TotalLabelType.Negative));
                    }
                    break;
            }
        }

        // A plain series label stands for the labels of all its points; a typed one only adds its
        // type.
        void AddSeries(SeriesKey key, SeriesLabelType type)
        {
            if (type == SeriesLabelType.Default)
            {
                foreach (var category in categories) seriesPoints.Add((key, category, type));
            }
            else
            {
                seriesPoints.Add((key, null, type));
            }
        }

        foreach (var member in composite.Selections) Read(member);

        int PlotOrder<T>(ImmutableArray<T> order, T key)
        {
            var index = order.IndexOf(key);
            return index < 0 ? int.MaxValue : index;
        }

        ImmutableArray<StructureDimensionKey> InPlotOrder(IEnumerable<StructureDimensionKey> keys) =>
            keys.Distinct().OrderBy(x => PlotOrder(categories, x)).ToImmutableArray();

        var seriesInfo = seriesPoints
            .GroupBy(x => x.Series)
            .OrderBy(x => PlotOrder(plotSeries, x.Key))
            .Select(x => new SeriesSelectionInfo(
                x.Key,
                InPlotOrder(x.Where(y => y.Category.HasValue).Select(y => y.Category!.Value)),
                x.Select(y => y.Type).Distinct().ToImmutableArray()))
            .ToImmutableArray();

        var categoryKeys = InPlotOrder(seriesInfo.SelectMany(x => x.CategoryKeys)
            .Concat(categoryLabels)
            .Concat(totals.Select(x => x.CategoryKey)));

        return new CompositeLabelSelectionInfo(
            seriesInfo,
            categoryKeys,
            InPlotOrder(categoryLabels),
            hasCategoryLabels,
            totals.Distinct().ToImmutableArray(),
            seriesPoints.Select(x => x.Type).Distinct().ToImmutableArray(),
            categories.Length);
    }

    /// <summary>
    /// Every series it labels is labelled whole (each of the plot's categories), so a union can go
    /// on in whole series.
    /// </summary>
    public bool IsUnionSeriesMode(PlotSelectionResult plotSelectionResult)
    {
        var categoryCount = plotSelectionResult.Categories.Length;
        return SeriesInfo.All(x => x.CategoryKeys.Length == categoryCount);
    }
}
