/*
 * Clones a page with a new page key and cloned page objects. GenerateKeyMap maps the page key,
 * when it is not empty, and merges in the key map of the page's object array. CloneWithKeyMap
 * applies that map to the page key and to every object.
 */
using Dratanor.Oak.Core.DocumentModel;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Cloning;

/// <inheritdoc />
public sealed class PageUniqueCloner : IUniqueCloner<Page>
{
    private readonly IUniqueKeyGenerator<PageKey> _keyGenerator;
    private readonly IUniqueCloner<ImmutableArray<IPageObject>> _pageObjectArrayUniqueCloner;

    /// <inheritdoc />
    public PageUniqueCloner(IUniqueKeyGenerator<PageKey> keyGenerator, IUniqueCloner<ImmutableArray<IPageObject>> pageObjectArrayUniqueCloner)
    {
        _keyGenerator = keyGenerator;
        _pageObjectArrayUniqueCloner = pageObjectArrayUniqueCloner;
    }

    /// <inheritdoc />
    public Page CloneWithKeyMap(Page original, KeyMap keyMap)
    {
        // A page whose key has no entry keeps its key. This includes an empty key, which
        // GenerateKeyMap skips.
        if (keyMap.TryGet(original.Key, out PageKey newPageKey))
        {
            original = original.WithKey(newPageKey);
        }

        ImmutableArray<IPageObject> item = original.Objects;
        // All the objects are cloned with the same map, so references between objects on the page
        // follow the new keys.
        ImmutableArray<IPageObject> items = _pageObjectArrayUniqueCloner.CloneWithKeyMap(item, keyMap);

        return original.WithObjects(items);
    }

    /// <inheritdoc />
    public KeyMap GenerateKeyMap(Page original)
    {
        KeyMap.Builder builder = KeyMap.CreateBuilder();

        // An empty page key is left unmapped, and no generator value is spent on it.
        if (!original.Key.IsEmpty)
        {
            var newKey = _keyGenerator.GetNext();
            builder.Add(original.Key, newKey);
        }

        builder.Add(_pageObjectArrayUniqueCloner.GenerateKeyMap(original.Objects));

        return builder.Create();
    }
}
