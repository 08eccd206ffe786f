/*
 * Label calculation that shows the node's number, a line break, then the series percent text in
 * parentheses. For example, number content with percent text P gives the number, a new line and
 * "(P)". Content that is not a number yields an empty run.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ActualValueWithPercentLabelCalculation : ILabelCalculation
	{
		private ActualValueWithPercentLabelCalculation()
		{
		}

		public static ActualValueWithPercentLabelCalculation Instance => new ActualValueWithPercentLabelCalculation();

		public ITextContent Calculate(
			ISyntaxNodePath path,
			ISyntaxAmbientContext ambientContext,
			ISyntaxPropertyCollection properties,
			ISyntaxCalculationResultCollection calculations)
		{
			var content = LabelCalculation.GetContentForPath(path, ambientContext);

			// The percent text is built before the content type is checked, so it is computed even
			// when it ends up discarded.
			var percent = LabelCalculation.GetPercentForSeries(path, ambientContext).ToPlainText();

			// Text, empty or any other non-number content returns EmptyRun.Default, so a percent
			// never appears without its number.
			if (!(content is NumberRun numberRun))
				return EmptyRun.Default;

			return Paragraph.Create(numberRun, new LineBreak(), new TextRun($"({percent})", TextStyle.Empty));
		}

		public override bool Equals(object obj)
		{
			return obj is ActualValueWithPercentLabelCalculation;
		}

		public override int GetHashCode()
		{
			// All instances are equal, so a constant hash is valid; 3 keeps it apart from
			// ActualValueLabelCalculation's 1.
			return 3;
		}

		public class Serializer : CompositeSerializer<ActualValueWithPercentLabelCalculation>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
			}
		}
	}
}
