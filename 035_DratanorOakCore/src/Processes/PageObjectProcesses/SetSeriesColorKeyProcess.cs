/*
 * Holds two chart-series edits. SetSeriesColorKeyProcess gives the one series matching a key a new
 * color pointer and rebuilds the chart around it. SetSeriesValueAxisKeyProcess works on a bare
 * array of series definitions and points every listed series at one value axis, keeping the order
 * and leaving the rest untouched.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Theming;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetSeriesColorKeyProcess : IProcess<ChartObject, ChartObject>
{
    private readonly ModableValue<IColorPointer> _color;
    private readonly SeriesKey _seriesKey;

    public SetSeriesColorKeyProcess(SeriesKey seriesKey, ModableValue<IColorPointer> color)
    {
        _seriesKey = seriesKey;
        _color = color ?? throw new ArgumentNullException(nameof(color));
    }

    public ChartObject Resolve(ChartObject input)
    {
        // When MaybeSingle yields no value for the key, the chart comes back unchanged, so an
        // unknown key is not an error.
        if (input.Structure.Series
            .Where(x => x.Key == _seriesKey)
            .MaybeSingle() is not { HasValue: true } maybeSeries)
        {
            return input;
        }

        var series = maybeSeries.Value with
        {
            ColorPointer = _color
        };

        // The edited series replaces the found one in the series list. That list goes into a copy
        // of the structure, and the structure into a copy of the chart.
        return input.Structure.Series
            .Replace(maybeSeries.Value, series)
            .Pipe(input.Structure.WithSeries)
            .Pipe(input.WithStructure);
    }
}

public sealed class SetSeriesValueAxisKeyProcess : IProcess<ImmutableArray<SeriesDefinition>, ImmutableArray<SeriesDefinition>>
{
    public ImmutableArray<SeriesKey> SeriesKeys { get; }
    public ValueAxisKey ValueAxisKey { get; }

    public SetSeriesValueAxisKeyProcess(ImmutableArray<SeriesKey> seriesKeys, ValueAxisKey valueAxisKey)
    {
        SeriesKeys = seriesKeys;
        ValueAxisKey = valueAxisKey;
    }

    private SeriesDefinition Resolve(SeriesDefinition item)
    {
        // An empty SeriesKeys leaves every definition as it was.
        if (!SeriesKeys.Contains(item.Key))
            return item;

        return item.WithValueAxisKey(ValueAxisKey);
    }

    public ImmutableArray<SeriesDefinition> Resolve(ImmutableArray<SeriesDefinition> input) =>
        input.Select(x => Resolve(x)).ToImmutableArray();
}
