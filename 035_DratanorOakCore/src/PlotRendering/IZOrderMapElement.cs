/*
 * A renderable map element with a ZOrder for stacking.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IZOrderMapElement : IRenderableMapElement
{
    int ZOrder { get; }
}
