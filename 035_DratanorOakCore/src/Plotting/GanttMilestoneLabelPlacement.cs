/*
 * A label placement given by a horizontal and a vertical anchor, with shared instances for left,
 * right and below. Equality is record value equality over both anchors, which the serializer
 * stores as ids 0 and 1.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Where the label of a Gantt milestone or bar sits around it.
/// </summary>
public sealed record GanttMilestoneLabelPlacement(HorizontalAnchorPoint HorizontalAnchorPoint, VerticalAnchorPoint VerticalAnchorPoint) : ILabelPlacement
{
    /// <summary>
    /// Left and Right are centred vertically on the element; Bottom is centred horizontally below
    /// it.
    /// </summary>
    public static GanttMilestoneLabelPlacement Left { get; } = new(HorizontalAnchorPoint.Left, VerticalAnchorPoint.Middle);

    public static GanttMilestoneLabelPlacement Right { get; } = new(HorizontalAnchorPoint.Right, VerticalAnchorPoint.Middle);

    public static GanttMilestoneLabelPlacement Bottom { get; } = new(HorizontalAnchorPoint.Center, VerticalAnchorPoint.Bottom);

    public string Description => "Milestone";

    /// <summary>
    /// For any other placement type the cast yields null, so the comparison is false.
    /// </summary>
    public bool IsDataEqual(ILabelPlacement other) => Equals(other as GanttMilestoneLabelPlacement);

    public sealed class Serializer : CompositeSerializer<GanttMilestoneLabelPlacement>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<HorizontalAnchorPoint>(0, nameof(HorizontalAnchorPoint));
            RegisterMember<VerticalAnchorPoint>(1, nameof(VerticalAnchorPoint));
        }
    }
}
