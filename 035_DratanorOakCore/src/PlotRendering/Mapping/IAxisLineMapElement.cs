namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// The line of an axis; labels and auxiliaries may overlap it.
/// </summary>
public interface IAxisLineMapElement : IRenderableMapElement
{
}
