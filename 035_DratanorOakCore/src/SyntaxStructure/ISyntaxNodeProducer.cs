namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Owner of syntax nodes: a page object, modifier or plot definition that put a node into the tree.
/// </summary>
public interface ISyntaxNodeProducer
{
}
