/*
 * Combines several data pointers into one numeric value by summing their data. Only results that
 * are a single number inline count. Other text, and null results, are skipped. The first number
 * format met is used for the total, with the default format as a fallback.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SumDataPointer : IDataPointer
{
    /// <summary>
    /// The pointer order matters only for which number format is picked, since the first numeric
    /// entry decides it.
    /// </summary>
    private ImmutableArray<IDataPointer> _dataPointers;

    public SumDataPointer(ImmutableArray<IDataPointer> dataPointers)
    {
        _dataPointers = dataPointers;
    }

    public Text GetData(ISyntaxAmbientContext ambientContext)
    {
        double sum = 0;
        ICompositeNumberFormat? numberFormat = null;

        foreach (IDataPointer dataPointer in _dataPointers)
        {
            Text? text = dataPointer.GetData(ambientContext);

            // Non-numeric or multi-inline text is ignored rather than failing. For example, data
            // of 2, "n/a" and 3 sums to 5.
            if (text is not null && text.IsSingleInline(out NumberRun? numberRun))
            {
                // Later pointers with different formats do not change the format once it is set.
                numberFormat ??= numberRun.Number.CompositeFormat;
                sum += numberRun.Number.Value;
            }
        }

        // Applies when no pointer produced a number, including an empty list. The result is then 0
        // in the default format.
        numberFormat ??= CompositeNumberFormat.Default;

        return Text.FromInline(new NumberRun(new Number(sum, numberFormat), TextStyle.Empty));
    }

    /// <summary>
    /// Already a concrete pointer, so resolving against any path or constraint returns the same
    /// instance.
    /// </summary>
    public IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        return this;
    }
}
