/*
 * Averages numeric data values arranged in groups, one group per category, and returns the mean as
 * one number run prefixed with "Ø ". For series plot kinds the divisor is the number of numeric
 * values. For other kinds it is the number of groups that hold at least one numeric value. The
 * format comes from the first numeric value found, or the default format if there is none.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>Average of data values; counts single values for series plot kinds and non-empty groups otherwise.</summary>
public sealed class AverageDataPointer : IDataPointer
{
    private readonly ImmutableArray<ImmutableArray<IDataPointer>> _dataPointers;
    private readonly Plotting.PlotKind _plotKind;
    /// <summary>
    /// These plot kinds divide by individual values instead of by groups.
    /// </summary>
    private readonly PlotKind[] _seriesPlotKinds = [PlotKind.ClusteredBar, PlotKind.ClusteredColumn, PlotKind.LinePlot, PlotKind.Radar];

    public AverageDataPointer(ImmutableArray<ImmutableArray<IDataPointer>> dataPointers, PlotKind plotKind)
    {
        _dataPointers = dataPointers;
        _plotKind = plotKind;
    }

    private bool CalculateForSeriesPlotKind()
    {
        return _seriesPlotKinds.Contains(_plotKind);
    }

    /// <summary>
    /// Gives the starting divisor before blanks are removed: the number of groups, or for series
    /// kinds the number of pointers across all groups.
    /// </summary>
    private int CategoryCount()
    {
        if (!CalculateForSeriesPlotKind())
            return _dataPointers.Length;

        return _dataPointers.SelectMany(x => x).Count();
    }

    public Text GetData(ISyntaxAmbientContext ambientContext)
    {
        int count = CategoryCount();
        // An empty structure gives the literal text NaN instead of a number.
        if (count == 0)
            return Text.FromString("NaN");

        double sum = 0;
        CompositeNumberFormat format = null;
        // Example: for groups [[2, 4], [blank]] the sum is 6. A series kind starts at 3, drops the
        // blank and divides by 2, giving 3. Another kind starts at 2 groups, drops the empty group
        // and divides by 1, giving 6.
        foreach (var series in _dataPointers)
        {
            // Despite its name, this flag is true only while the group has produced no numeric
            // value, and it turns false at the first one.
            bool isValidSereis = true;
            foreach (var dataPointer in series)
            {
                var dataSource = dataPointer.GetData(ambientContext);
                if (dataSource is not null && dataSource.IsSingleInline(out NumberRun dataRun))
                {
                    // Only the first numeric value sets the format, and only if that format is a
                    // CompositeNumberFormat.
                    format ??= dataRun.Number.CompositeFormat as CompositeNumberFormat;

                    sum += dataRun.Number.Value;
                    isValidSereis = false;
                }
                else
                {
                    // Subtract from count if is count based ave
                    if (CalculateForSeriesPlotKind())
                        count--;
                }
            }

            // Subtract from count if no non-empty datapoints and is series based ave
            if (!CalculateForSeriesPlotKind() & isValidSereis)
                count--;
        }

        format ??= CompositeNumberFormat.Default;
        // Puts "Ø " in front of both the positive and negative patterns and keeps the localization
        // info.
        format = new CompositeNumberFormat(
            format.PositiveFormat.InsertSegment(0, new NumberFormatTextSegment("Ø ", IsVisible: true)),
            format.NegativeFormat.InsertSegment(0, new NumberFormatTextSegment("Ø ", IsVisible: true)),
            format.LocalizationInfo);

        return Text.FromInline(new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(sum / count, format),
            TextStyle.Empty));
    }

    public IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        return this;
    }
}
