/*
 * Formats a label as only the value number run of the from-to calculation that
 * LabelCalculationModule derives from the path, ambient context, properties and earlier results.
 * Instances carry no state, so every instance equals every other and all of them share one hash
 * code.
 */
using Dratanor.Library.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Modification.Contexts.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AbsoluteLabelValueCalculation : ILabelCalculation
    {
        /// <summary>
        /// Each read builds a new instance, and Equals makes these instances interchangeable.
        /// </summary>
        public static AbsoluteLabelValueCalculation Instance => new AbsoluteLabelValueCalculation();

        // No-argument, no-effect constructor
        private AbsoluteLabelValueCalculation()
        {
            
        }
        /// <summary>
        /// Unlike the percentage variants, this does not special-case a From near zero. Only a
        /// missing calculation falls back to NOT_AVAILABLE.
        /// </summary>
        public ITextContent Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            FromToCalculation calculation = LabelCalculationModule.Calculate(path, ambientContext, properties, calculations);
            if (calculation == null)
                return LabelCalculationModule.NOT_AVAILABLE;

            return LabelCalculationModule.GetValueNumberRun(calculation);

        }

        public override bool Equals(object obj)
        {
            return obj is AbsoluteLabelValueCalculation;
        }

        public override int GetHashCode()
        {
            return 20;
        }

        public sealed class Serializer : CompositeSerializer<AbsoluteLabelValueCalculation>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
            }
        }
    }
}
