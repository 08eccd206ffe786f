/*
 * Formats a label as the calculation's value, followed on a second line by its percentage in
 * parentheses. LabelCalculationModule computes the from-to calculation and both number runs, while
 * this class only chooses the fallbacks and arranges the runs. Instances hold no state, so type
 * alone decides equality and the hash code is a constant for the type.
 */
using Dratanor.Library.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Modification.Contexts.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AbsoluteValueAndPercentageLabelValueCalculation : ILabelCalculation
    {
        public static AbsoluteValueAndPercentageLabelValueCalculation Instance => new AbsoluteValueAndPercentageLabelValueCalculation();

        // No-argument, no-effect constructor
        private AbsoluteValueAndPercentageLabelValueCalculation()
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

            // The order is value run, line break, "(", percent run, ")". Swapping the two runs
            // gives the percentage-first variant.
            return Paragraph.Create(valueRun, new LineBreak(), TextRun.FromString("("), percentRun, TextRun.FromString(")"));

        }

        public override bool Equals(object obj)
        {
            return obj is AbsoluteValueAndPercentageLabelValueCalculation;
        }

        public override int GetHashCode()
        {
            return 456;
        }

        public sealed class Serializer : CompositeSerializer<AbsoluteValueAndPercentageLabelValueCalculation>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
            }
        }
    }
}
