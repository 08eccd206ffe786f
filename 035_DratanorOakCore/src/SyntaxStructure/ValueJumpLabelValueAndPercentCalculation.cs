/*
 * Builds a two-line label for a value jump: the value first, then the percentage in parentheses on
 * the next line. It mirrors the percent-and-value label with the two runs swapped. The nearest
 * auxiliary annotation selects the route. For a stacked jump, one FromToCalculation from
 * ValueJumpCalculationModule supplies both runs, and a null calculation means empty text. For a
 * clustered jump, one category/series cell is read on each side, and both runs are derived from
 * that pair. Any other annotation, or none, yields empty text. Instances are stateless and all
 * equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Used for <see cref="ValueJumpAnnotation"/>s which have a stacked or clustered chart type.
/// Generates a <see cref="Text"/> object which comprises of the value in one <see cref="IInline"/>, followed
/// by a <see cref="LineBreak"/> and then the percentage, contained in parenthesis.
/// Otherwise, generates an empty object.
/// </summary>
public sealed class ValueJumpLabelValueAndPercentCalculation : ILabelCalculation
{
    /// <summary>
    /// Instance builds a new object on each call. Equality by type makes every instance equivalent.
    /// </summary>
    private ValueJumpLabelValueAndPercentCalculation()
    {
    }

    /// <summary>
    /// Gets an instance of this <see cref="ValueJumpLabelValueAndPercentCalculation"/>.
    /// </summary>
    public static ValueJumpLabelValueAndPercentCalculation Instance => new();

    /// <inheritdoc/>
    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Without an auxiliary annotation above the label there is no jump, so the result is
        // empty.
        SyntaxNodePath<IAuxiliarySyntaxAnnotation>? auxiliaryPath = path.GetClosest<IAuxiliarySyntaxAnnotation>();
        if (auxiliaryPath is null)
        {
            return Text.Empty;
        }

        switch (auxiliaryPath.Annotation)
        {
            // The stacked case reads its categories through the module, using the path, context,
            // properties and calculations.
            case StackedValueJumpAuxiliaryAnnotation stackedAnnotation: {
                FromToCalculation? calculation =
                            ValueJumpCalculationModule.CalculateStackedValueJump(path, ambientContext, properties, calculations);

                // If the stacked calculation cannot be formed, neither line is shown.
                if (calculation is null)
                {
                    return Text.Empty;
                }

                // The value run and the percent run come from the same calculation, so both lines
                // describe one jump. Building them in either order gives the same runs.
                NumberRun inlineValue = ValueJumpCalculationModule.CreateValueJumpNumberRun(calculation);

                IInline inlinePercent = ValueJumpCalculationModule.CreateValueJumpPercentRun(calculation);

                return Text.FromInlines([
                    inlineValue,
                        new LineBreak(),
                        new TextRun("("),
                        inlinePercent,
                        new TextRun(")")
                ]);
            }

            // Each side of a clustered jump is a single cell, named by its own category and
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

                // The value and percent runs are both derived from the same two cells.
                NumberRun? inlineValue = ValueJumpCalculationModule.GetValueJumpNumberRun(numberRunFrom, numberRunTo);

                IInline? inlinePercent = ValueJumpCalculationModule.GetValueJumpPercentRun(numberRunFrom, numberRunTo);

                return Text.FromInlines([
                    inlineValue!,
                        new LineBreak(),
                        new TextRun("("),
                        inlinePercent!,
                        new TextRun(")")
                ]);
            }

            // Any other annotation type gives empty text.
            default:
                return Text.Empty;
        }
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is ValueJumpLabelValueAndPercentCalculation;

    /// <inheritdoc />
    public override int GetHashCode() => 987;

    /// <summary>
    /// A serializer for the <see cref="ValueJumpLabelValueAndPercentCalculation"/> type.
    /// </summary>
    public class Serializer : CompositeSerializer<ValueJumpLabelValueAndPercentCalculation>
    {
        /// <inheritdoc/>
        protected override void Configure() => SkipConstructor = true;
    }
}
