/*
 * Resolves a tag key to a tag through the ambient context, combines the tag's included and
 * excluded filters into one selector, and delegates matching to it. The built selector is cached
 * and rebuilt only when Accepts is called with a different ambient context instance.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TagSelector : ISyntaxNodeSelector
    {
        #region Constructors

        public TagSelector(TagKey key)
        {
            _key = key;
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // The context check uses != on the interface, which is reference identity. An
            // unresolved tag returns false without caching anything, so the lookup is tried again
            // on the next call.
            if (_cachedSelector == null || _cachedContext != ambientContext)
            {
                var tag = ambientContext.ResolveExternalReference<TagKey, Dratanor.Foundation.Maybe<Tag>>(_key);
                if (!tag.HasValue)
                {
                    return false;
                }

                _cachedSelector = Filter.CombineToSelectors(tag.Value.IncludedFilters, tag.Value.ExcludedFilters);
                _cachedContext = ambientContext;
            }

            return _cachedSelector.Accepts(path, ambientContext, propertyResolver);
        }

        #endregion ISyntaxNodeSelector

        #region Fields
        private readonly TagKey _key;
        private ISyntaxAmbientContext _cachedContext;
        private ISyntaxNodeSelector _cachedSelector;

        #endregion Fields
    }
}
