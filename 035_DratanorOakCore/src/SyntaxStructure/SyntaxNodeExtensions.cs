/*
 * Filters a child list to the nodes whose annotation is of the requested type, keeping their
 * original order and returning an immutable array. An empty or non-matching list gives an empty
 * array.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public static class SyntaxNodeExtensions
{
    public static ImmutableArray<SyntaxNode> OfAnnotation<TAnnotation>(this System.Collections.Immutable.ImmutableList<SyntaxNode> source)
        where TAnnotation : ISyntaxNodeAnnotation
    {
        return source
            .Where(n => n.Annotation is TAnnotation)
            .ToImmutableArray();
    }

}
