/*
 * Matches nodes by a tag's filters: the tag key is resolved through the ambient context, and its
 * included and excluded filters are combined into one selector.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using DocumentModel;
using Filtering;

using Foundation;

public sealed class TagSelector : ISyntaxNodeSelector
{
    readonly TagKey _key;

    ISyntaxAmbientContext? _cachedContext = null;
    ISyntaxNodeSelector? _cachedSelector = null;

    public TagSelector(TagKey key)
    {
        _key = key;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // The combined selector is rebuilt only when the ambient context instance changes; an
        // unresolved tag rejects the node and leaves the cache as it was.
        if (_cachedSelector is null || !ReferenceEquals(_cachedContext, ambientContext))
        {
            if (ambientContext.ResolveExternalReference<TagKey, Maybe<Tag>>(_key) is not { HasValue: true, Value: var tag })
            {
                return false;
            }

            _cachedSelector = Filter.CombineToSelectors(tag.IncludedFilters, tag.ExcludedFilters);
            _cachedContext = ambientContext;
        }

        return _cachedSelector.Accepts(path, ambientContext, propertyResolver);
    }
}
