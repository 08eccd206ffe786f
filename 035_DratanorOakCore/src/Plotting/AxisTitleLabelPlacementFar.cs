using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The axis title at the far end of its axis, inside or outside the plot; it takes room on the
/// side opposite the near title.
/// </summary>
public sealed record AxisTitleLabelPlacementFar(TitleFarLabelAlignment Alignment) : IAxisTitleLabelPlacement
{
    public static AxisTitleLabelPlacementFar Inner { get; } = new(TitleFarLabelAlignment.Inner);

    public static AxisTitleLabelPlacementFar Outer { get; } = new(TitleFarLabelAlignment.Outer);

    public string Description => "Far";

    public bool IsDataEqual(ILabelPlacement other) => Equals(other as AxisTitleLabelPlacementFar);

    /// <summary>
    /// The title at the near end of its axis, with the same alignment.
    /// </summary>
    public AxisTitleLabelPlacementNear OppositePlacement() =>
        Alignment == TitleFarLabelAlignment.Inner ? AxisTitleLabelPlacementNear.Inner : AxisTitleLabelPlacementNear.Outer;

    public SpacingData MeasureTitleSpacing(Position axisPosition, ChartLabel axisTitle, double margin) =>
        axisPosition == Position.Bottom || axisPosition == Position.Top
            ? new SpacingData(0, axisTitle.Size.Height + margin, 0, 0)
            : new SpacingData(0, 0, axisTitle.Size.Width + margin, 0);

    public sealed class Serializer : CompositeSerializer<AxisTitleLabelPlacementFar>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<TitleFarLabelAlignment>(0, nameof(Alignment));
        }
    }
}
