/*
 * Resolves this relative path against a given node path to yield an ISyntaxNodePath.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IRelativeNodePath
{
    ISyntaxNodePath Resolve(ISyntaxNodePath path);
}
