/*
 * Style for markers: ZOrder, marker kind, and width and height as uint, so sizes cannot be
 * negative.
 */
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IMarkerElementStyle
{
    int ZOrder { get; }

    MarkerKind MarkerKind { get; }

    uint MarkerWidth { get; }

    uint MarkerHeight { get; }
}
