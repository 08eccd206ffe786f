/*
 * For each series, this collects the numeric, non-NaN values and normalizes them against a
 * SignedAbsoluteMaxScale built from that series alone. It then averages every normalized value
 * across all series and returns the mean as a percent with a "Ø " prefix. Each value weighs the
 * same, so a series with more values has more influence on the result.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Calculations;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>Average of normalized radar series geometry values.</summary>
public sealed class RadarNormalizedAverageDataPointer : IDataPointer
{
    private readonly ImmutableArray<ImmutableArray<IDataPointer>> _dataPointers;

    public RadarNormalizedAverageDataPointer(ImmutableArray<ImmutableArray<IDataPointer>> dataPointers)
    {
        _dataPointers = dataPointers;
    }

    public Dratanor.Data.Infrastructure.Text GetData(ISyntaxAmbientContext ambientContext)
    {
        double sum = 0;
        int count = 0;

        foreach (var series in _dataPointers)
        {
            // Values that are null, not a single number run, or NaN are dropped before the scale
            // is built, so they affect neither the scale nor the count.
            var values = series
                .Select(x => x.GetData(ambientContext))
                .Select(x =>
                {
                    if (x is null || !x.IsSingleInline(out NumberRun run) || double.IsNaN(run.Number.Value))
                        return (double?)null;
                    return run.Number.Value;
                })
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToArray();

            var scale = SignedAbsoluteMaxScale.Create(values);
            // A series whose scale reports zero magnitude is skipped as a whole and adds nothing
            // to sum or count.
            if (scale.MaxMagnitude == 0)
                continue;

            foreach (double value in values)
            {
                double? normalized = scale.Normalize(value);
                // Values the scale cannot normalize are left out of the count as well as the sum.
                if (!normalized.HasValue)
                    continue;

                sum += normalized.Value;
                count++;
            }
        }

        // If no value was normalized in any series, the result is the literal text NaN.
        if (count == 0)
            return Dratanor.Data.Infrastructure.Text.FromString("NaN");

        // The result always uses the percent format, whatever formats the inputs had.
        var format = CompositeNumberFormat.Percent;
        format = new CompositeNumberFormat(
            format.PositiveFormat.InsertSegment(0, new NumberFormatTextSegment("Ø ", IsVisible: true)),
            format.NegativeFormat.InsertSegment(0, new NumberFormatTextSegment("Ø ", IsVisible: true)),
            format.LocalizationInfo);

        return Dratanor.Data.Infrastructure.Text.FromInline(new NumberRun(
            new Dratanor.Data.Infrastructure.Primitives.Number(sum / count, format),
            TextStyle.Empty));
    }

    public IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        return this;
    }
}
