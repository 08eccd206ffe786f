using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// A connector line of a waterfall from a target at one category (Left) to a target at another
/// (Right), with the indices of the two categories when the connector was made.
/// </summary>
public sealed record WaterfallConnectorDefinition(
    IWaterfallInteractionTarget Left,
    int LeftCategoryIndex,
    IWaterfallInteractionTarget Right,
    int RightCategoryIndex)
{
    public static WaterfallConnectorDefinition Create(IWaterfallInteractionTarget left, int leftCategoryIndex, IWaterfallInteractionTarget right, int rightCategoryIndex) =>
        new(left, leftCategoryIndex, right, rightCategoryIndex);

    /// <summary>
    /// The end the waterfall flows from: Left when it flows left to right, Right otherwise.
    /// </summary>
    public IWaterfallInteractionTarget GetFromTarget(ChartFlowDirection flowDirection) =>
        flowDirection == ChartFlowDirection.RightToLeft ? Right : Left;

    public IWaterfallInteractionTarget GetToTarget(ChartFlowDirection flowDirection) =>
        flowDirection == ChartFlowDirection.RightToLeft ? Left : Right;

    public sealed class Serializer : CompositeSerializer<WaterfallConnectorDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<IWaterfallInteractionTarget>(0, nameof(Left));
            RegisterMember<int>(1, nameof(LeftCategoryIndex));
            RegisterMember<IWaterfallInteractionTarget>(2, nameof(Right));
            RegisterMember<int>(3, nameof(RightCategoryIndex));
        }
    }
}
