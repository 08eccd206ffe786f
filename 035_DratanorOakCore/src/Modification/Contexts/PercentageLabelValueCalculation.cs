/*
 * Formats a label as only the percentage run of the from-to calculation that
 * LabelCalculationModule derives, with no absolute value. Instances carry no state, so equality
 * depends on type alone and the hash code is a fixed number for the type.
 */
using Dratanor.Library.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Modification.Contexts.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class PercentageLabelValueCalculation : ILabelCalculation
    {
        public static PercentageLabelValueCalculation Instance => new PercentageLabelValueCalculation();

        // No-argument, no-effect constructor
        private PercentageLabelValueCalculation()
        {
            
        }
        public ITextContent Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            FromToCalculation calculation = LabelCalculationModule.Calculate(path, ambientContext, properties, calculations);
            // Unlike the other three label calculations, a missing calculation gives
            // EmptyRun.Default here, not NOT_AVAILABLE.
            if (calculation == null)
                return EmptyRun.Default;
            else if (calculation.From.IsCloseTo(0))
                return LabelCalculationModule.PERCENT_FROM_ZERO;

            return LabelCalculationModule.GetPercentNumberRun(calculation);

        }

        public override bool Equals(object obj)
        {
            return obj is PercentageLabelValueCalculation;
        }

        public override int GetHashCode()
        {
            return 21;
        }

        public sealed class Serializer : CompositeSerializer<PercentageLabelValueCalculation>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
            }
        }
    }
}
