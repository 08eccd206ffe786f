/*
 * Clones a tag by giving it the key from the map and cloning its included and excluded filter
 * lists with the same map. GenerateKeyMap first pairs the tag's key with a freshly generated one
 * and then merges in the maps produced for both filter lists, so one map covers everything the
 * clone needs.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.Cloning;

public sealed class TagUniqueCloner : IUniqueCloner<Tag>
{
    private readonly IUniqueCloner<ImmutableArray<IFilter>> _filterArrayCloner;
    private readonly IUniqueKeyGenerator<TagKey> _keyGenerator;

    public TagUniqueCloner(
        IUniqueKeyGenerator<TagKey> keyGenerator,
        IUniqueCloner<ImmutableArray<IFilter>> filterArrayCloner)
    {
        _keyGenerator = keyGenerator ?? throw new ArgumentNullException(nameof(keyGenerator));
        _filterArrayCloner = filterArrayCloner ?? throw new ArgumentNullException(nameof(filterArrayCloner));
    }

    public Tag CloneWithKeyMap(Tag tag, KeyMap keyMap)
    {
        // A tag key missing from the map is left as it is; the filters are still cloned.
        if (keyMap.TryGet(tag.TagKey, out TagKey newKey))
        {
            tag = tag.WithKey(newKey);
        }

        return tag
            .WithIncludedFilters(_filterArrayCloner.CloneWithKeyMap(tag.IncludedFilters.ToImmutableArray(), keyMap).ToFunctionalList())
            .WithExcludedFilters(_filterArrayCloner.CloneWithKeyMap(tag.ExcludedFilters.ToImmutableArray(), keyMap).ToFunctionalList());
    }

    public KeyMap GenerateKeyMap(Tag original)
    {
        var builder = KeyMap.CreateBuilder();

        builder.Add(original.TagKey, _keyGenerator.GetNext());
        builder.Add(_filterArrayCloner.GenerateKeyMap(original.IncludedFilters.ToImmutableArray()));
        builder.Add(_filterArrayCloner.GenerateKeyMap(original.ExcludedFilters.ToImmutableArray()));

        return builder.Create();
    }
}
