/*
 * Describes an axis title placed at the near end of its axis in an inner or outer alignment, and
 * measures the room it takes. Inner and Outer are shared instances for the two alignments, and the
 * nested Serializer stores only Alignment.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	public sealed class AxisTitleLabelPlacementNear : IAxisTitleLabelPlacement
	{
		public static AxisTitleLabelPlacementNear Inner { get; } = new AxisTitleLabelPlacementNear(TitleNearLabelAlignment.Inner);

		public static AxisTitleLabelPlacementNear Outer { get; } = new AxisTitleLabelPlacementNear(TitleNearLabelAlignment.Outer);

		public AxisTitleLabelPlacementNear(TitleNearLabelAlignment alignment)
		{
			Alignment = alignment;
		}

		public TitleNearLabelAlignment Alignment { get; }

		public string Description => "Near";

		public bool IsDataEqual(ILabelPlacement other)
		{
			return other is AxisTitleLabelPlacementNear otherT && otherT.Alignment == Alignment;
		}

		/// <summary>
		/// The title at the far end of its axis, with the same alignment.
		/// </summary>
		public AxisTitleLabelPlacementFar OppositePlacement() =>
			Alignment == TitleNearLabelAlignment.Inner ? AxisTitleLabelPlacementFar.Inner : AxisTitleLabelPlacementFar.Outer;

		/// <summary>
		/// A Bottom or Top axis reserves the title height plus margin in the fourth SpacingData
		/// value. Any other position reserves the width plus margin in the first. For example, a
		/// 20-high title with margin 4 on Bottom gives (0, 0, 0, 24).
		/// </summary>
		public SpacingData MeasureTitleSpacing(Position axisPosition, ChartLabel axisTitle, double margin)
		{
			if (axisPosition == Position.Bottom || axisPosition == Position.Top)
				return new SpacingData(0, 0, 0, axisTitle.Size.Height + margin);
			else
				return new SpacingData(axisTitle.Size.Width + margin, 0, 0, 0);
		}

		public class Serializer : CompositeSerializer<AxisTitleLabelPlacementNear>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<TitleNearLabelAlignment>(0, nameof(Alignment));
			}
		}
	}
}
