/*
 * Label calculation whose text is the content found for the node path in the ambient context; the
 * property and calculation collections are ignored. All instances compare equal and share one
 * constant hash code, and a nested serializer is configured for the type.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ActualValueLabelCalculation : ILabelCalculation
	{
		private ActualValueLabelCalculation()
		{
		}

		/// <summary>
		/// Each read creates a new object, but the Equals override makes every such object equal to
		/// the others.
		/// </summary>
		public static ActualValueLabelCalculation Instance => new ActualValueLabelCalculation();

		public ITextContent Calculate(
			ISyntaxNodePath path,
			ISyntaxAmbientContext ambientContext,
			ISyntaxPropertyCollection properties,
			ISyntaxCalculationResultCollection calculations)
		{
			return LabelCalculation.GetContentForPath(path, ambientContext);
		}

		public override bool Equals(object obj)
		{
			return obj is ActualValueLabelCalculation;
		}

		public override int GetHashCode()
		{
			// A constant hash agrees with Equals treating any two instances as equal; it differs
			// from the percent variant's 3.
			return 1;
		}

		public class Serializer : CompositeSerializer<ActualValueLabelCalculation>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
			}
		}
	}
}
