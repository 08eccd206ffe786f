using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Cryptography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Chart.Modules;

public static class ScatterDataPointsModule
{
    /// <summary>
    /// Changing this seed changes every series key, and so every series colour saved before.
    /// </summary>
    private const int c_seriesNameHashSeed = 635;

    /// <summary>
    /// Given a <see cref="IEnumerable{T}"/> of <see cref="SeriesDefinition"/>s, group them and return
    /// a <see cref="ImmutableArray{T}"/> of <see cref="SeriesDefinition"/>s
    /// </summary>
    public static ImmutableArray<SeriesDefinition> GroupScatterDataPoints(
        IEnumerable<SeriesDefinition> series,
        ValueAxisKey valueAxisKey,
        bool visibleOnly = false)
    {
        // Scan carries the last non-empty group name forward, so a point without its own group
        // name joins the group of the nearest earlier named point, or "Other" if none came before.
        return series
            .Scan((Text.FromString("Other"), (ScatterPlotDataPoint)null!), (a, d) =>
            {
                // create the next ScatterPlotDataPoint
                var scatterPointSetting = new ScatterPlotDataPoint(d.DataKey, ChartStructure.GenerateDeterministicCategoryKey(d.DataKey), d.IsVisible);

                // Only pre-scatter settings with a non-empty plain-text group name start a new
                // group; an empty name keeps the carried one.
                if (d.Settings is PreScatterPlotSeriesSettings pre &&
                    !string.IsNullOrEmpty(pre.GroupName.ToPlainText()))
                {
                    return (pre.GroupName, scatterPointSetting);
                }

                // return the ScatterPlotDataPoint grouped by name
                return (a.Item1, scatterPointSetting);
            })
            .GroupBy(x => x.Item1, x => x.Item2)
            .Select(x => (x.Key,
                settings: x
                    .ExceptNulls()
                    .ToImmutableArray()
                    .Pipe(points => new ScatterPlotSeriesSettings(points)))) // build the ScatterPlotSeriesSettings
            .Select(x => GenerateScatterSeriesDefinition(x.Key, x.settings, valueAxisKey)) // build the series definition
            .Where(x => !visibleOnly || x.IsVisible)
            .ToImmutableArray();
    }

    /// <summary>
    /// Given a series name and <see cref="ScatterPlotSeriesSettings"/> generate a <see cref="SeriesDefinition"/>
    /// </summary>
    private static SeriesDefinition GenerateScatterSeriesDefinition(Text name, ScatterPlotSeriesSettings settings,
        ValueAxisKey valueAxisKey)
    {
        // Series with the same plain-text name always get the same key, so their colours stay the
        // same between sessions.
        var key = DeterministicSeriesKey(name.ToPlainText());
        var dataDimensionKey = ChartStructure.GenerateDataDimensionKey(key);

        // Series is visible if any of its datapoints is visible
        var isVisible = settings.DataPoints.Any(x => x.IsVisible);

        // The name is marked automatic, so it comes from the group name.
        return SeriesDefinition.Create(
            key,
            valueAxisKey,
            ModableValue<Text>.Automatic(name), // Name
            dataDimensionKey, isVisible, settings);
    }

    /// <summary>
    /// Create a deterministic series key for a given series
    /// name. This is used so colors remain consistent between
    /// uses of ProPow. SeriesKeys that are randomly generated
    /// will pick random colors each time ProPow is reopened
    /// </summary>
    private static SeriesKey DeterministicSeriesKey(string name)
    {
        // create the same hash every time for a given series name
        var hasher = new MurmurHash3(c_seriesNameHashSeed);
        // The same name always yields the same bytes, and so the same hash; two groups whose names
        // have the same plain text share one key.
        var bytes = System.Text.Encoding.UTF8.GetBytes(name);
        var hashBytes = hasher.ComputeHash(bytes);
        // The Guid constructor needs exactly 16 bytes, so the hash must be 128 bits long.
        var guid = new Guid(hashBytes);

        return new SeriesKey(guid);
    }
}
