/*
 * A filter of some FilterKind that supplies a node selector to match nodes.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxFilter
{
    FilterKind Kind { get; }
    ISyntaxNodeSelector GetSelector();
}
