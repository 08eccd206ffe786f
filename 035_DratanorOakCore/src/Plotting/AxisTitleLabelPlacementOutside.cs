/*
 * An axis title placed outside the axis labels, at one of three alignments, with one shared
 * instance for each. It measures the room the title takes on the axis' own side: the title's
 * height plus the margin for a top or bottom axis, and its width plus the margin for a side axis.
 * Equality is the record's value equality, and the serializer stores only the alignment.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The axis title outside the axis labels, at the near end, the middle or the far end of the axis;
/// it takes room on the axis' own side.
/// </summary>
public sealed record AxisTitleLabelPlacementOutside(TitleOutsideLabelAlignment Alignment) : IAxisTitleLabelPlacement
{
    /// <summary>
    /// Because equality is by value, any placement with the same alignment, including one that was
    /// read back from storage, equals these shared instances.
    /// </summary>
    public static AxisTitleLabelPlacementOutside Near { get; } = new(TitleOutsideLabelAlignment.Near);

    public static AxisTitleLabelPlacementOutside Middle { get; } = new(TitleOutsideLabelAlignment.Middle);

    public static AxisTitleLabelPlacementOutside Far { get; } = new(TitleOutsideLabelAlignment.Far);

    public string Description => "Outside";

    /// <summary>
    /// For any other placement type the cast yields null, so the record's Equals returns false.
    /// </summary>
    public bool IsDataEqual(ILabelPlacement other) => Equals(other as AxisTitleLabelPlacementOutside);

    /// <summary>
    /// Judging from the arms, the SpacingData slots are left, top, right and bottom. Any position
    /// other than Top, Bottom or Right, Left included, puts the width in the first slot. For
    /// example, a title 12 high with a margin of 4 on a Bottom axis gives (0, 0, 0, 16).
    /// </summary>
    public SpacingData MeasureTitleSpacing(Position axisPosition, ChartLabel axisTitle, double margin) =>
        axisPosition switch
        {
            Position.Top => new SpacingData(0, axisTitle.Size.Height + margin, 0, 0),
            Position.Bottom => new SpacingData(0, 0, 0, axisTitle.Size.Height + margin),
            Position.Right => new SpacingData(0, 0, axisTitle.Size.Width + margin, 0),
            _ => new SpacingData(axisTitle.Size.Width + margin, 0, 0, 0)
        };

    public sealed class Serializer : CompositeSerializer<AxisTitleLabelPlacementOutside>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Alignment is the only member stored, since Description is fixed text.
            RegisterMember<TitleOutsideLabelAlignment>(0, nameof(Alignment));
        }
    }
}
