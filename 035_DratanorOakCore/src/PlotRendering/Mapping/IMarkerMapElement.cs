using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// A marker drawn at a data point of a series.
/// </summary>
public interface IMarkerMapElement : IRenderableMapElement
{
    ISyntaxNodePath NodePath { get; }
}
