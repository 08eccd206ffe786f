/*
 * A renderable map element that also carries a syntax node path.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public interface INodePathMapElement : IRenderableMapElement
{
    ISyntaxNodePath NodePath { get; }
}
