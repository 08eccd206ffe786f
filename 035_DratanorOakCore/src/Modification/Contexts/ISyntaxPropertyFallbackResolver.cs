/*
 * GetValue takes no path or context, so callers choose a value only through its two type
 * arguments.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPropertyFallbackResolver
{
    TValue GetValue<TValue, TProperty>();
}
