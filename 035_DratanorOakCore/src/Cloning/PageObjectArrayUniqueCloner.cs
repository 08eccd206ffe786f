/*
 * Clones an array of page objects one element at a time through the injected page object cloner,
 * and merges the key maps of the items into one map for the whole array.
 */
using Dratanor.Oak.Core.DocumentModel;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Cloning;

/// <inheritdoc />
public sealed class PageObjectArrayUniqueCloner : IUniqueCloner<ImmutableArray<IPageObject>>
{
    private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;

    ///  <inheritdoc />
    public PageObjectArrayUniqueCloner(IUniqueCloner<IPageObject> pageObjectUniqueCloner)
    {
        _pageObjectUniqueCloner = pageObjectUniqueCloner;
    }

    ///  <inheritdoc />
    public ImmutableArray<IPageObject> CloneWithKeyMap(ImmutableArray<IPageObject> original, KeyMap keyMap)
    {
        // The builder is sized to the input so MoveToImmutable can take its storage; an empty
        // input yields an empty array.
        ImmutableArray<IPageObject>.Builder builder = ImmutableArray.CreateBuilder<IPageObject>(original.Length);

        foreach (IPageObject item in original)
        {
            builder.Add(_pageObjectUniqueCloner.CloneWithKeyMap(item, keyMap));
        }

        return builder.MoveToImmutable();
    }

    ///  <inheritdoc />
    public KeyMap GenerateKeyMap(ImmutableArray<IPageObject> original)
    {
        KeyMap.Builder builder = KeyMap.CreateBuilder();

        foreach (IPageObject item in original)
        {
            // Each item's map is merged into the shared builder, so one map covers the keys of
            // every object on the array.
            builder.Add(_pageObjectUniqueCloner.GenerateKeyMap(item));
        }

        return builder.Create();
    }
}
