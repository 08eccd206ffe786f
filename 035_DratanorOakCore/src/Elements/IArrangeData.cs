using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// The arrange result of an element that holds plots: the grid it placed them in and their
/// arrangement.
/// </summary>
public interface IArrangeData
{
    IMatrixInfoProvider MatrixInfo { get; }

    PlotArrangeData PlotData { get; }
}
