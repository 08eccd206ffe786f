namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A plot space with value axes both ways, as scatter plots have.
/// </summary>
public interface IValuePlotSpace : IHorizontalValueAxisPlotSpace, IVerticalValueAxisPlotSpace
{
}
