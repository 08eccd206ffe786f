/*
 * An inside label placement that combines an alignment with an overflow strategy. The shared Base,
 * Center and End instances all hide labels that overflow. WithOverflowStrategy gives a copy with
 * another strategy. Equality is record value equality over both members, so changing either one
 * makes the placement unequal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The label sits inside its element, at its base, centre or end; a label that does not fit is
/// hidden or overflows.
/// </summary>
public sealed record LabelPlacementInside(InsideLabelAlignment Alignment, OverflowStrategy OverflowStrategy) : ILabelPlacement
{
    public static LabelPlacementInside Base { get; } = new(InsideLabelAlignment.Base, OverflowStrategy.Hidden);

    public static LabelPlacementInside Center { get; } = new(InsideLabelAlignment.Center, OverflowStrategy.Hidden);

    public static LabelPlacementInside End { get; } = new(InsideLabelAlignment.End, OverflowStrategy.Hidden);

    public string Description => "Inside";

    public bool IsDataEqual(ILabelPlacement other) => Equals(other as LabelPlacementInside);

    /// <summary>
    /// Returns a new record through a with-expression, so the shared instances are never changed.
    /// </summary>
    public LabelPlacementInside WithOverflowStrategy(OverflowStrategy overflowStrategy) => this with { OverflowStrategy = overflowStrategy };

    public sealed class Serializer : CompositeSerializer<LabelPlacementInside>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<InsideLabelAlignment>(0, nameof(Alignment));
            RegisterMember<OverflowStrategy>(1, nameof(OverflowStrategy));
        }
    }
}
