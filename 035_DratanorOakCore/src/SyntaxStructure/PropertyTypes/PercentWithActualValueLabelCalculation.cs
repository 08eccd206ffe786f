/*
 * Label calculation that shows a series percentage with the underlying value beneath it in
 * brackets. When the percentage is a NumberRun, Calculate returns a paragraph of that run, a line
 * break and a plain text run such as "(40)". Otherwise it returns an empty run.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.PropertyTypes
{
    public sealed class PercentWithActualValueLabelCalculation : ILabelCalculation
    {
        private PercentWithActualValueLabelCalculation()
        {
        }

        public static PercentWithActualValueLabelCalculation Instance
        {
            // Each access creates a new object. Equals matches any instance of this type and the
            // hash is a constant, so all instances behave as one.
            get { return new PercentWithActualValueLabelCalculation(); }
        }

        public ITextContent Calculate(
            ISyntaxNodePath path,
            ISyntaxAmbientContext ambientContext,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            var percent = LabelCalculation.GetPercentForSeries(path, ambientContext);
            var value = LabelCalculation.GetContentForPath(path, ambientContext).ToPlainText();

            // The value text is read before this check, so it is computed even when the empty run
            // is returned.
            if (!(percent is NumberRun numberRun))
            {
                return EmptyRun.Default;
            }

            return Paragraph.Create(
                numberRun,
                new LineBreak(),
                new TextRun($"({value})", TextStyle.Empty));
        }

        public override bool Equals(object obj)
        {
            return obj is PercentWithActualValueLabelCalculation;
        }

        public override int GetHashCode()
        {
            return 4;
        }

        public class Serializer : CompositeSerializer<PercentWithActualValueLabelCalculation>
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
