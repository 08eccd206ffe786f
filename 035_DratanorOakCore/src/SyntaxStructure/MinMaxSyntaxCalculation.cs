/*
 * Computes the smallest and largest number over a set of syntax node paths. Each path's data, read
 * under the configured DataPointerConstraint, counts only when it is a single NumberRun; all other
 * paths are skipped.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class MinMaxSyntaxCalculation : ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result>
{
    public sealed class Result
    {
        public Result(
            double minValue,
            double maxValue)
        {
            MinValue = minValue;
            // MaxValue is raised to MinValue when it is lower, so MaxValue >= MinValue holds for
            // ordinary numbers. With no numeric data, Calculate passes (+∞, −∞), which gives
            // MinValue = MaxValue = +∞.
            MaxValue = Math.Max(minValue, maxValue);
        }

        public double MaxValue { get; }

        public double MinValue { get; }
    }

    private readonly DataPointerConstraint _constraint;

    public static MinMaxSyntaxCalculation Create()
    {
        return new MinMaxSyntaxCalculation(DataPointerConstraint.NoConstraint);
    }

    public static MinMaxSyntaxCalculation Create(DataPointerConstraint constraint)
    {
        return new MinMaxSyntaxCalculation(constraint);
    }

    private MinMaxSyntaxCalculation(DataPointerConstraint constraint)
    {
        _constraint = constraint;
    }

    public Result Calculate(
        ImmutableArray<ISyntaxNodePath> paths,
        ISyntaxAmbientContext ambientContext)
    {
        // The infinite seeds make the first number found become both extremes.
        var minValue = double.PositiveInfinity;
        var maxValue = double.NegativeInfinity;

        foreach (var path in paths)
        {
            if (path.GetData(ambientContext, _constraint) is { } data &&
                data.IsSingleInline<NumberRun>(out var numberRun))
            {
                var value = numberRun.Number.Value;
                minValue = Math.Min(minValue, value);
                maxValue = Math.Max(maxValue, value);
            }
        }

        return new Result(minValue, maxValue);
    }
}
