/*
 * Formats a label as the calculation's percentage, followed on a second line by its absolute value
 * in parentheses. It mirrors the value-first calculation with the two runs swapped.
 * LabelCalculationModule supplies the from-to calculation and both runs, and this class picks the
 * fallbacks and the order. Having no state, instances compare equal by type and share a constant
 * hash code.
 */
using Dratanor.Library.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Modification.Contexts.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class PercentageAndAbsoluteValueLabelValueCalculation : ILabelCalculation
    {
        public static PercentageAndAbsoluteValueLabelValueCalculation Instance => new PercentageAndAbsoluteValueLabelValueCalculation();

        // No-argument, no-effect constructor
        private PercentageAndAbsoluteValueLabelValueCalculation()
        {
            
        }
        public ITextContent Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            FromToCalculation calculation = LabelCalculationModule.Calculate(path, ambientContext, properties, calculations);
            if (calculation == null)
                return LabelCalculationModule.NOT_AVAILABLE;
            else if (calculation.From.IsCloseTo(0))
                return LabelCalculationModule.PERCENT_FROM_ZERO;

            NumberRun valueRun = LabelCalculationModule.GetValueNumberRun(calculation);
            NumberRun percentRun = LabelCalculationModule.GetPercentNumberRun(calculation);

            return Paragraph.Create(percentRun, new LineBreak(), TextRun.FromString("("), valueRun, TextRun.FromString(")"));

        }

        public override bool Equals(object obj)
        {
            return obj is PercentageAndAbsoluteValueLabelValueCalculation;
        }

        public override int GetHashCode()
        {
            return 654;
        }

        public sealed class Serializer : CompositeSerializer<PercentageAndAbsoluteValueLabelValueCalculation>
        {
            protected override void Configure()
            {
                // The class has no fields, so skipping construction leaves nothing uninitialised.
                SkipConstructor = true;
            }
        }
    }
}
