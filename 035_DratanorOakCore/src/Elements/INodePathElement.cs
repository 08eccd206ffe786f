using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// An element drawn for one syntax node, found again by its node path.
/// </summary>
public interface INodePathElement
{
    ISyntaxNodePath NodePath { get; }

    int ZOrder { get; }
}
