namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A plot vector drawn in one kind of plot space.
/// </summary>
public interface IPlotVector<TSpace> : Dratanor.Oak.Core.PlotRendering.IPlotVector
    where TSpace : IPlotSpaceDefinition
{
}
