/*
 * Manual radial placement measured as fractions from the left edge and from the inner edge. It is
 * fixed after construction and serialized as those two doubles in slots 0 and 1.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	public sealed class LabelPlacementManualInnerRadial : ILabelPlacementManual
	{
		public class Serializer : CompositeSerializer<LabelPlacementManualInnerRadial>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<double>(0, nameof(FractionFromLeftEdge));
				RegisterMember<double>(1, nameof(FractionFromInnerEdge));
			}
		}

		/// <summary>
		/// Instance returns this single object to every caller; its properties are get-only, so no
		/// caller can change it.
		/// </summary>
		private static readonly LabelPlacementManualInnerRadial s_instance = new(0, 0);

		public static LabelPlacementManualInnerRadial Instance => s_instance;

		public LabelPlacementManualInnerRadial(double fractionFromLeftEdge, double fractionFromInnerEdge)
		{
			FractionFromLeftEdge = fractionFromLeftEdge;
			FractionFromInnerEdge = fractionFromInnerEdge;
		}

		public string Description => "Manual Inner";
		public double FractionFromInnerEdge { get; }
		public double FractionFromLeftEdge { get; }

		public bool IsDataEqual(ILabelPlacement other)
		{
			// Any other type, including null, fails here before the fields are read.
			if (other is not LabelPlacementManualInnerRadial otherT)
				return false;
			return FractionFromLeftEdge == otherT.FractionFromLeftEdge && FractionFromInnerEdge == otherT.FractionFromInnerEdge;
		}
	}
}
