using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Value-jump line: start, plateau start and end, then end.
/// </summary>
public interface IValueJumpLineMapElement : IRenderableMapElement
{
    IValueJumpAuxiliary Auxiliary { get; }

    Point End { get; }

    Point PlateauEnd { get; }

    Point PlateauStart { get; }

    Point Start { get; }
}
