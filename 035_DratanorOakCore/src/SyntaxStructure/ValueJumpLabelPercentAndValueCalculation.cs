/*
 * Builds a two-line label for a value jump: the percentage first, then the value in parentheses on
 * the next line. The nearest auxiliary annotation picks the route. For a stacked jump, one
 * FromToCalculation from ValueJumpCalculationModule feeds both the percent run and the number run,
 * and a null calculation yields empty text. For a clustered jump, one category/series cell is
 * looked up on each side, and the module builds both runs from that pair. Any other annotation, or
 * none, yields empty text. Instances hold no state and all compare equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Used for <see cref="ValueJumpAnnotation"/>s which have a stacked or clustered chart type.
/// Generates a <see cref="Text"/> object which comprises of the percentage in one <see cref="IInline"/>, followed
/// by a <see cref="LineBreak"/> and then the value itself, contained in parenthesis.
/// Otherwise, generates an empty object.
/// </summary>
public sealed class ValueJumpLabelPercentAndValueCalculation : ILabelCalculation
{
    /// <summary>
    /// Instance returns a new object each time. Equality by type makes all of them equivalent.
    /// </summary>
    private ValueJumpLabelPercentAndValueCalculation()
    {
    }

    /// <summary>
    /// Gets an instance of this <see cref="ValueJumpLabelPercentAndValueCalculation"/>.
    /// </summary>
    public static ValueJumpLabelPercentAndValueCalculation Instance => new();

    /// <inheritdoc/>
    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // The null-conditional gives null when no auxiliary annotation is found. Null matches no
        // type pattern below, so it falls through to the default branch.
        IAuxiliarySyntaxAnnotation? auxiliaryAnnotation = path.GetClosest<IAuxiliarySyntaxAnnotation>()?.Annotation;

        switch (auxiliaryAnnotation)
        {
            case StackedValueJumpAuxiliaryAnnotation stackedAnnotation: {
                FromToCalculation? calculation =
                            ValueJumpCalculationModule.CalculateStackedValueJump(path, ambientContext, properties, calculations);

                // A stacked jump whose calculation cannot be formed shows no label at all, rather
                // than a partial one.
                if (calculation is null)
                {
                    return Text.Empty;
                }

                // The same calculation feeds both runs, so the percentage and the value describe
                // one and the same jump.
                IInline inlinePercent = ValueJumpCalculationModule.CreateValueJumpPercentRun(calculation);

                NumberRun inlineValue = ValueJumpCalculationModule.CreateValueJumpNumberRun(calculation);

                return Text.FromInlines([
                    inlinePercent,
                        new LineBreak(),
                        new TextRun("("),
                        inlineValue,
                        new TextRun(")")
                ]);
            }

            // Each side is one cell, addressed by its own category and series, and looked up in
            // the ambient context rather than summed.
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

                // The module computes both runs from the same pair of cells, so the two lines stay
                // consistent.
                IInline? inlinePercent = ValueJumpCalculationModule.GetValueJumpPercentRun(numberRunFrom, numberRunTo);

                NumberRun? inlineValue = ValueJumpCalculationModule.GetValueJumpNumberRun(numberRunFrom, numberRunTo);

                return Text.FromInlines([
                    inlinePercent!,
                        new LineBreak(),
                        new TextRun("("),
                        inlineValue!,
                        new TextRun(")")
                ]);
            }

            // Other kinds of auxiliary annotation and a missing annotation both end here with
            // empty text.
            default:
                return Text.Empty;
        }
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is ValueJumpLabelPercentAndValueCalculation;

    /// <inheritdoc />
    public override int GetHashCode() => 789;

    /// <summary>
    /// A serializer for the <see cref="ValueJumpLabelPercentAndValueCalculation"/> type.
    /// </summary>
    public class Serializer : CompositeSerializer<ValueJumpLabelPercentAndValueCalculation>
    {
        /// <inheritdoc/>
        protected override void Configure() => SkipConstructor = true;
    }
}
