/*
 * Builds a one-segment label holding only the percentage change of a value jump. The route depends
 * on the nearest auxiliary annotation. For a stacked jump, ValueJumpCalculationModule computes a
 * FromToCalculation and turns it into a percent run; a null calculation yields empty text. For a
 * clustered jump, one category/series cell is read on each side, and the module derives the
 * percent run from that pair. A missing annotation, or one of any other kind, yields empty text.
 * Instances are stateless and all equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Used for <see cref="ValueJumpAnnotation"/>s that have a stacked or clustered chart type, generates a segment comprising
/// of the percentage value.
/// Otherwise, generates an empty object.
/// </summary>
public sealed class ValueJumpLabelPercentCalculation : ILabelCalculation
{
    /// <summary>
    /// Instance creates a new object per call. Equality by type makes them interchangeable.
    /// </summary>
    private ValueJumpLabelPercentCalculation()
    {
    }

    /// <summary>
    /// Gets an instance of <see cref="ValueJumpLabelPercentCalculation"/>.
    /// </summary>
    public static ValueJumpLabelPercentCalculation Instance => new();

    /// <inheritdoc/>
    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Labels with no enclosing auxiliary annotation have no jump, so they return empty text.
        SyntaxNodePath<IAuxiliarySyntaxAnnotation>? auxiliaryPath = path.GetClosest<IAuxiliarySyntaxAnnotation>();

        if (auxiliaryPath is null)
        {
            return Text.Empty;
        }

        switch (auxiliaryPath.Annotation)
        {
            // Only the annotation's type matters here. The module finds the stacked categories
            // itself from the path and context.
            case StackedValueJumpAuxiliaryAnnotation _: {
                FromToCalculation? calculation =
                            ValueJumpCalculationModule.CalculateStackedValueJump(path, ambientContext, properties, calculations);

                // A stacked jump without a computable calculation gets empty text.
                if (calculation is null)
                {
                    return Text.Empty;
                }

                IInline percentRun = ValueJumpCalculationModule.CreateValueJumpPercentRun(calculation);

                return Text.FromInline(percentRun);
            }

            // The clustered route compares two single cells rather than stacked sums.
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

                // The percent run comes from the two cells as read, whether or not each lookup
                // found a value.
                IInline? percentRun = ValueJumpCalculationModule.GetValueJumpPercentRun(numberRunFrom, numberRunTo);

                return Text.FromInline(percentRun!);
            }

            // Any other kind of annotation yields empty text.
            default:
                return Text.Empty;
        }
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is ValueJumpLabelPercentCalculation;

    /// <inheritdoc />
    public override int GetHashCode() => 11;

    /// <summary>
    /// A Serializer for the <see cref="ValueJumpLabelPercentCalculation"/> type.
    /// </summary>
    public class Serializer : CompositeSerializer<ValueJumpLabelPercentCalculation>
    {
        /// <inheritdoc/>
        protected override void Configure() => SkipConstructor = true;
    }
}
