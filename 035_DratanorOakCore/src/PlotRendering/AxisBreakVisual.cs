/*
 * Holds the syntax-node path of an axis-break annotation, set at construction and read back
 * through NodePath.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.PlotRendering;

public sealed class AxisBreakVisual
{
    public AxisBreakVisual(SyntaxNodePath<AxisBreakAnnotation> syntaxNode)
    {
        this.NodePath = syntaxNode;
    }

    public SyntaxNodePath<AxisBreakAnnotation> NodePath { get; }
}
