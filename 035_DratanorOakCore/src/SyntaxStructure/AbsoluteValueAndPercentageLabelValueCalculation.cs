/*
 * Builds a two-line label from the level difference that LabelCalculationModule computes. The
 * first line is the formatted absolute value, then a line break, then the percentage wrapped in
 * parentheses. A missing difference or a zero starting value short-circuits to the module's fixed
 * texts.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Implements a calculation that merges two label calculations.
/// </summary>
public sealed class AbsoluteValueAndPercentageLabelValueCalculation : ILabelCalculation
{
    public static AbsoluteValueAndPercentageLabelValueCalculation Instance
    {
        // Each read creates a fresh object, but Equals matches by type alone, so all instances
        // behave the same.
        get { return new AbsoluteValueAndPercentageLabelValueCalculation(); }
    }

    private AbsoluteValueAndPercentageLabelValueCalculation()
    {
    }

    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        FromToCalculation? values = LabelCalculationModule.CalculateLevelDifference(path, ambientContext, properties, calculations);

        if (values is null)
        {
            return LabelCalculationModule.NOT_AVAILABLE;
        }

        // This check runs before any run is built, so GetPercentNumberRun is never reached with a
        // From near zero.
        if (values.From.IsCloseTo(0.0))
        {
            return LabelCalculationModule.PERCENT_FROM_ZERO;
        }

        NumberRun numbers = LabelCalculationModule.GetValueNumberRun(values);

        NumberRun percentage = LabelCalculationModule.GetPercentNumberRun(values);

        // Five inlines, value run, break, "(", percent run and ")", show the value above
        // "(percent)".
        return Text.FromInlines(
            ImmutableCollectionsMarshal.AsImmutableArray<IInline>(
            [
                numbers,
                new LineBreak(),
                TextRun.FromString("("),
                percentage,
                TextRun.FromString(")")
            ]));
    }

    public override bool Equals(object? obj) => obj is AbsoluteValueAndPercentageLabelValueCalculation;

    /// <summary>
    /// A constant hash fits the type-only equality, so every instance hashes alike.
    /// </summary>
    public override int GetHashCode() => 456;

    /// <summary>
    /// De/Serializer.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AbsoluteValueAndPercentageLabelValueCalculation>
    {
        protected override void Configure()
        {
            // No members are registered, so only the type itself is stored.
            SkipConstructor = true;
        }
    }
}
