/*
 * Builds a label for a value jump that shows how many times larger the target value is than the
 * source. The method finds the nearest auxiliary annotation. For stacked jumps it sums the series
 * values of the two categories. For clustered jumps it reads one category/series cell on each
 * side. Either way the sums or cells go through GetValue, which returns null for a missing or
 * near-zero source. CreateRun turns the result into a number with a multiple format, or into the
 * text NaN. All instances are stateless and equal to each other.
 */
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// This class in an implementation of <see cref="ILabelCalculation"/> which will calculate the factor(multiple)
/// between two elements involved in a Value Jump Annotation.
/// </summary>
/// <remarks>
/// The multiple of value A and value B is calculated as B/A.
/// When the signs (positive/negative) of A and B differ, one is subtracted from the fraction.
/// When A is missing or zero, the label shows "NaN".
/// </remarks>
public sealed class ValueJumpLabelMultipleCalculation : ILabelCalculation
{
    /// <summary>
    /// Instance creates a new object on every call. Equality by type makes all of them
    /// interchangeable.
    /// </summary>
    private ValueJumpLabelMultipleCalculation()
    {
    }

    /// <summary>
    /// Gets an instance of this <see cref="ValueJumpLabelMultipleCalculation"/>.
    /// </summary>
    public static ValueJumpLabelMultipleCalculation Instance => new();

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is ValueJumpLabelMultipleCalculation;

    /// <inheritdoc />
    public override int GetHashCode() => -215744790;

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <param name="fromNumberRuns">The from values.</param>
    /// <param name="toNumberRuns">The to values.</param>
    /// <returns>The found value calculation.</returns>
    public double? GetValue(
            IEnumerable<NumberRun> fromNumberRuns,
            IEnumerable<NumberRun> toNumberRuns)
    {
        // A null sum or one close to zero gives null, which the label shows as NaN instead of
        // dividing by it.
        double? fromValue = fromNumberRuns.SumOfValues();

        if (!fromValue.HasValue || fromValue.Value.IsCloseTo(0))
        {
            return null;
        }

        // A missing target sum counts as 0. With a source of 5, that gives 0/5 = 0. The signs then
        // differ (1 versus 0), so GetMultiple returns -1.
        double toValue = toNumberRuns.SumOfValues() ?? 0;
        return GetMultiple(fromValue.Value, toValue);
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <param name="fromNumberRun">From value.</param>
    /// <param name="toNumberRun">To value.</param>
    /// <returns>The found value calculation.</returns>
    public double? GetValue(NumberRun? fromNumberRun, NumberRun? toNumberRun)
    {
        // A missing source cell is treated the same way as a source of zero: no multiple.
        if (fromNumberRun is null)
        {
            return null;
        }

        double fromValue = fromNumberRun.Number.Value;

        if (fromValue.IsCloseTo(0))
        {
            return null;
        }

        // A missing target cell counts as 0, exactly as in the sequence overload.
        var toValue = toNumberRun is null ? 0 : toNumberRun.Number.Value;

        return GetMultiple(fromValue, toValue);
    }

    /// <inheritdoc/>
    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Without an enclosing auxiliary annotation there is no jump to measure, so the label is
        // empty.
        SyntaxNodePath<IAuxiliarySyntaxAnnotation>? auxiliaryPath = path.GetClosest<IAuxiliarySyntaxAnnotation>();
        if (auxiliaryPath is null)
        {
            return Text.Empty;
        }

        switch (auxiliaryPath.Annotation)
        {
            case StackedValueJumpAuxiliaryAnnotation stackedAnnotation: {
                var syntaxPropertyResolver = new SyntaxPropertyResolver(
                    properties,
                    ambientContext,
                    calculations);

                // These runs are read by GetValue, GetStyle and GetFormat in turn. They are
                // buffered here once so the category lookup is not enumerated again for each
                // reader.
                IBuffer<NumberRun> fromRuns = LabelCalculationModule
                    .GetSeriesValuesForCategory(
                        path,
                        stackedAnnotation.FromCategory,
                        syntaxPropertyResolver).Memoize();

                IBuffer<NumberRun> toRuns = LabelCalculationModule
                    .GetSeriesValuesForCategory(
                        path,
                        stackedAnnotation.ToCategory,
                        syntaxPropertyResolver).Memoize();

                double? valueActual = GetValue(
                    fromRuns,
                    toRuns);

                // Style and format come from the first source run. If there is none, they come
                // from the first target run, and otherwise they fall back to the defaults.
                TextStyle style = ValueJumpLabelStyleFormat.GetStyle(fromRuns, toRuns);
                ICompositeNumberFormat format = ValueJumpLabelStyleFormat.GetFormat(fromRuns, toRuns);

                return Text.FromInline(
                    CreateRun(
                        valueActual,
                        style,
                        format));
            }

            // A clustered jump compares two single cells, each addressed by its own category and
            // series.
            case ClusteredValueJumpAuxiliaryAnnotation clusteredAnnotation: {
                NumberRun? numberRunFrom =
                            LabelCalculationModule.GetContentFromCategorySeries(
                                path,
                                clusteredAnnotation.FromCategory,
                                clusteredAnnotation.FromSeries,
                                ambientContext);

                NumberRun? numberRunTo =
                    LabelCalculationModule.GetContentFromCategorySeries(
                        path,
                        clusteredAnnotation.ToCategory,
                        clusteredAnnotation.ToSeries,
                        ambientContext);

                double? value = GetValue(
                        numberRunFrom,
                        numberRunTo);

                TextStyle style = ValueJumpLabelStyleFormat.GetStyle(numberRunFrom, numberRunTo);
                ICompositeNumberFormat format = ValueJumpLabelStyleFormat.GetFormat(numberRunFrom, numberRunTo);

                return Text.FromInline(
                    CreateRun(
                        value,
                        style,
                        format));
            }

            // Any other kind of auxiliary annotation produces no label.
            default:
                return Text.Empty;
        }
    }

    /// <summary>
    /// Only the localization of the source format carries into the multiple format. The null case
    /// ignores the computed style and uses an empty style.
    /// </summary>
    private static IInline CreateRun(double? value, TextStyle style, ICompositeNumberFormat format)
    {
        if (value.HasValue)
        {
            var multiFormat = CompositeNumberFormat.CreateMultiple(format.LocalizationInfo);

            return new NumberRun(new Number(value.Value, multiFormat), style);
        }

        return new TextRun("NaN", TextStyle.Empty);
    }

    /// <summary>
    /// A source of 2 and a target of 6 gives 3. A source of 4 and a target of -2 gives -0.5; the
    /// signs differ, so the result drops by one to -1.5.
    /// </summary>
    private static double GetMultiple(double fromValue, double toValue)
    {
        double multiple = toValue / fromValue;

        if (Math.Sign(fromValue) != Math.Sign(toValue))
        {
            multiple--;
        }

        return multiple;
    }

    /// <summary>
    /// A serlizer for the <see cref="ValueJumpLabelMultipleCalculation"/> type.
    /// </summary>
    public class Serializer : CompositeSerializer<ValueJumpLabelMultipleCalculation>
    {
        /// <inheritdoc/>
        protected override void Configure() => SkipConstructor = true;
    }
}
