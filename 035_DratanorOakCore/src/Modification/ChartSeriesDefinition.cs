namespace Dratanor.Oak.Core.Modification;

using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Chart;
using Dratanor.Serialization.Composites;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Defines a single data series within a chart, including its 
/// binding to data, axis association, and visual presentation.
/// </summary>
public sealed record class ChartSeriesDefinition(

    /// <summary>
    /// Unique identifier for the series within the chart.
    /// </summary>
    SeriesKey Key,

    /// <summary>
    /// Key of the value axis associated with the series.
    /// Determines the vertical scale used to plot this series in Cartesian charts.
    /// </summary>
    ValueAxisKey ValueAxisKey,

    /// <summary>
    /// Display name of the series, which may be sourced from metadata
    /// or defined explicitly (automatic vs. inferred naming).
    /// </summary>
    ModableValue<Text> SeriesName,

    /// <summary>
    /// Key identifying the underlying data dimension used for plotting.
    /// Typically corresponds to a specific sheet or query dimension.
    /// </summary>
    DataDimensionKey DataKey,

    /// <summary>
    /// Indicates whether the series is visible on the chart.
    /// Allows series to be hidden without removing them from the chart.
    /// </summary>
    bool? IsVisible,

    /// <summary>
    /// Defines the color of the series, either explicitly or derived
    /// automatically from a color scheme or palette.
    /// </summary>
    ModableValue<IColorPointer> ColorPointer,

    /// <summary>
    /// Defines how the series is drawn on the chart (e.g., line or column plot).
    /// </summary>
    IPlotSeriesSettings Settings
    
) : IDataEquatable<ChartSeriesDefinition>, ITabularDataDimension
{
    /// <summary>
    /// Creates a visible series definition with automatic naming and color
    /// and the default plot settings.
    /// </summary>
    public static ChartSeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, DataDimensionKey dataKey)
        => new(
            key, 
            valueAxisKey, 
            ModableValue<Text>.Automatic(), 
            dataKey, 
            true, 
            ModableValue<IColorPointer>.Automatic(), 
            PlotSeriesSettings.Default);

    /// <summary>
    /// Creates a series definition with explicit plotting behavior.
    /// Useful when specific plot Settings (e.g., smoothing, stylistic width)
    /// should be applied.
    /// </summary>
    public static ChartSeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, DataDimensionKey dataKey, IPlotSeriesSettings settings)
        => new(
            key, 
            valueAxisKey, 
            ModableValue<Text>.Automatic(), 
            dataKey, 
            true, 
            ModableValue<IColorPointer>.Automatic(), 
            settings);

    /// <summary>
    /// Creates a series definition with an explicit series name.
    /// Useful when the series name sourced from metadata, provided by worksheet or combined, is insufficient
    /// or needs to be overridden.
    /// </summary>
    public static ChartSeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> seriesName, DataDimensionKey dataKey)
        => new(
            key, 
            valueAxisKey, 
            seriesName, 
            dataKey, 
            true, 
            ModableValue<IColorPointer>.Automatic(), 
            PlotSeriesSettings.Default);

    /// <summary>
    /// Creates a series definition with an explicit color.
    /// Useful in multi-series charts where the color from a shared or generated palette
    /// is not wanted, for example when it should match a corporate identity.
    /// </summary>
    public static ChartSeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> seriesName, DataDimensionKey dataKey, ModableValue<IColorPointer> colorPointer)
        => new(
            key, 
            valueAxisKey, 
            seriesName, 
            dataKey, 
            true, 
            colorPointer, 
            PlotSeriesSettings.Default);

    /// <summary>
    /// Creates a series definition with an explicit visibility.
    /// </summary>
    public static ChartSeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> name, DataDimensionKey dataKey, bool isVisible, IPlotSeriesSettings settings)
        => new(key, valueAxisKey, name, dataKey, isVisible, ModableValue<IColorPointer>.Automatic(), settings);

    /// <summary>
    /// Resolves visibility from the three states of IsVisible: null inherits the caller's flag,
    /// false always hides, true always shows regardless of that flag.
    /// </summary>
    public bool ResolveIsVisible(bool dataDimensionIsVisible)
    {
        // Null means no explicit choice was made, so the data dimension decides.
        if (IsVisible is null)
        {
            return dataDimensionIsVisible;
        }
        else if (!IsVisible.Value)
        {
            // An explicit false overrides a visible data dimension.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Creates a visible series definition with an explicit name and plot settings
    /// and an automatic color.
    /// </summary>
    public static ChartSeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> name, DataDimensionKey dataKey, IPlotSeriesSettings settings)
        => new(key, valueAxisKey, name, dataKey, true, ModableValue<IColorPointer>.Automatic(), settings);

    /// <summary>
    /// Equality is the record's generated value equality, so every member counts, including
    /// Settings and the color and name values; two series differ if any one of them differs.
    /// </summary>
    public bool IsDataEqual(ChartSeriesDefinition other) => Equals(other);
    /// <summary>
    /// A dimension of any other type is never data-equal to a series, even when it has the same
    /// tabular key.
    /// </summary>
    public bool IsDataEqual(ITabularDataDimension other) => other is ChartSeriesDefinition other1 && Equals(other1);

    /// <summary>
    /// The series is located as a tabular dimension by its data key, not by its own series key, so
    /// two series bound to the same data share this key.
    /// </summary>
    public DataDimensionKey TabularKey => DataKey;

    /// <summary>
    /// An unset visibility counts as visible here, while ResolveIsVisible defers to the dimension's
    /// own visibility instead; the two can disagree when IsVisible is null and the dimension is
    /// hidden.
    /// </summary>
    bool ITabularDataDimension.IsVisible => IsVisible.GetValueOrDefault(true);

    /// <summary>
    /// Serializer for <see cref="ChartSeriesDefinition"/> using the composite serialization framework.
    /// Defines the member serialization order.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ChartSeriesDefinition>
    {
        /// <summary>
        /// Indices 0 to 6 are the saved field order; renumbering or reusing one changes how
        /// existing saved series load, so new members need new indices.
        /// </summary>
        protected override void Configure()
        {
            // Members are set directly instead of through the primary constructor, so the
            // constructor runs nothing extra on load.
            SkipConstructor = true;

            // 0: Series identity
            RegisterMember<SeriesKey>(0, nameof(Key));

            // 1: Axis association — determines vertical scale in Cartesian charts
            RegisterMember<ValueAxisKey>(1, nameof(ValueAxisKey));

            // 2: Series naming — can be explicit or metadata-derived
            RegisterMember<ModableValue<Text>>(2, nameof(SeriesName));

            // 3: Data binding — reference to the plotted data dimension
            RegisterMember<DataDimensionKey>(3, nameof(DataKey));

            // 4: Visibility — can exclude from rendering without removing from data model
            RegisterMember<bool?>(4, nameof(IsVisible));

            // 5: Color of series pen
            RegisterMember<ModableValue<IColorPointer>>(5, nameof(ColorPointer));

            // 6: Plot styling — Settings that control how the series is physically drawn
            RegisterMember<IPlotSeriesSettings>(6, nameof(Settings));
        }
    }
}
