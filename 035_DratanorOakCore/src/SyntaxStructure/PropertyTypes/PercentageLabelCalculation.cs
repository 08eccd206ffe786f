/*
 * Label calculation whose text is the series percentage from LabelCalculation.GetPercentForSeries.
 * That result is returned as is, whatever kind of run it is.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.PropertyTypes
{
    public sealed class PercentageLabelCalculation : ILabelCalculation
    {
        private PercentageLabelCalculation()
        {
        }

        public static PercentageLabelCalculation Instance
        {
            // Each access returns a fresh object, but equality is by type alone and the hash is a
            // fixed constant. All instances therefore compare equal and hash alike.
            get { return new PercentageLabelCalculation(); }
        }

        public ITextContent Calculate(
            ISyntaxNodePath path,
            ISyntaxAmbientContext ambientContext,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            return LabelCalculation.GetPercentForSeries(path, ambientContext);
        }

        public override bool Equals(object obj)
        {
            return obj is PercentageLabelCalculation;
        }

        public override int GetHashCode()
        {
            return 2;
        }

        public class Serializer : CompositeSerializer<PercentageLabelCalculation>
        {
            /// <summary>
            /// Configures the current object.
            /// </summary>
            protected override void Configure()
            {
                SkipConstructor = true;
            }
        }
    }
}
