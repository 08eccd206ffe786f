/*
 * Holds tags keyed by their TagKey in an immutable dictionary, and every change returns a new
 * collection while the old one stays intact. ResolveReference and ValidateReference let the syntax
 * layer resolve tag keys, giving an empty Maybe or false for unknown keys. Equality compares
 * entries one by one, and the nested Serializer writes the private dictionary as field 0.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class TagCollection : IDataEquatable<TagCollection>, ISyntaxExternalReferenceResolver<TagKey, Maybe<Tag>> {
	private readonly ImmutableDictionary<TagKey, Tag> _tags;

	public static TagCollection Create() => new(ImmutableDictionary.CreateRangeWithOverwrite<TagKey, Tag>([]));

	public static TagCollection Create(ImmutableDictionary<TagKey, Tag> tags) => new(tags);

	/// <summary>
	/// Throws ArgumentException if two tags share a TagKey, because ToImmutableDictionary rejects
	/// duplicate keys.
	/// </summary>
	public static TagCollection Create(params IEnumerable<Tag> tags) => new(tags.ToImmutableDictionary(x => x.TagKey));

	private TagCollection(ImmutableDictionary<TagKey, Tag> tags) {
		_tags = tags ?? throw new ArgumentNullException(nameof(tags));
	}

	public ImmutableArray<TagKey> TagKeys => _tags.Keys.ToImmutableArray();

	public ImmutableArray<Tag> Tags => _tags.Values.ToImmutableArray();

	/// <summary>
	/// A fresh key is generated on each call, so two calls with the same name create two separate
	/// tags.
	/// </summary>
	public TagCollection AddTag(string name) => AddTag(TagKey.CreateUnique(), name);

	/// <summary>
	/// ImmutableDictionary.Add throws ArgumentException when the key is already present with a
	/// different tag. Use SetTag to replace an existing tag.
	/// </summary>
	public TagCollection AddTag(Tag tag) => new(_tags.Add(tag.TagKey, tag));

	/// <summary>
	/// The new tag starts with two empty filter lists.
	/// </summary>
	public TagCollection AddTag(TagKey tagKey, string name) => new(_tags.Add(tagKey, new Tag(tagKey, name, FunctionalList<IFilter>.Empty, FunctionalList<IFilter>.Empty)));

	public bool Equals(TagCollection? other) {
		if (ReferenceEquals(this, other)) {
			return true;
		}
		if (other is null) {
			return false;
		}
		// Matching counts plus every key of this collection being found in the other with an equal
		// tag proves that both hold the same entries.
		if (_tags.Count != other._tags.Count) {
			return false;
		}
		return _tags.Keys.All(k => other._tags.TryGetValue(k, out var v) && _tags[k].Equals(v));
	}

	public override bool Equals(object? obj) => obj is TagCollection other && Equals(other);

	public override int GetHashCode() {
		var hash = new HashCode();
		hash.AddRange(_tags);
		return hash.ToHashCode();
	}

	public Maybe<Tag> GetTag(TagKey key) => _tags.TryGetValue(key, out var tag) ? tag : Maybe<Tag>.Empty;

	public bool IsDataEqual(TagCollection other) => Equals(other);

	public TagCollection RemoveFromExclude(TagKey key, FunctionalList<IFilter> filters) {
		// An unknown key is not an error; the same instance comes back unchanged.
		if (!_tags.TryGetValue(key, out var tag)) {
			return this;
		}
		var newTag = tag.RemoveFromExclude(filters);
		return new TagCollection(_tags.SetItem(key, newTag));
	}

	public TagCollection RemoveFromExclude(TagKey key, IFilter filter) => RemoveFromExclude(key, FunctionalList.Create(filter));

	public TagCollection RemoveFromInclude(TagKey key, FunctionalList<IFilter> filters) {
		// As in RemoveFromExclude, an unknown key returns this instance unchanged.
		if (!_tags.TryGetValue(key, out var tag)) {
			return this;
		}
		var newTag = tag.RemoveFromInclude(filters);
		return new TagCollection(_tags.SetItem(key, newTag));
	}

	public TagCollection RemoveFromInclude(TagKey key, IFilter filter) => RemoveFromInclude(key, FunctionalList.Create(filter));

	/// <summary>
	/// Removing a key that is absent still yields a new wrapper with the same entries.
	/// </summary>
	public TagCollection RemoveTag(TagKey tagKey) => new(_tags.Remove(tagKey));

	public Maybe<Tag> ResolveReference(TagKey key) => _tags.TryGetValue(key, out var tag) ? tag : Maybe<Tag>.Empty;

	public TagCollection SetTag(Tag tag) => new(_tags.SetItem(tag.TagKey, tag));

	/// <summary>
	/// Discards the current tags and builds a collection from the given tags only, so the
	/// duplicate-key rule of Create applies.
	/// </summary>
	public TagCollection WithTags(IEnumerable<Tag> tags) => Create(tags);

	public bool ValidateReference(TagKey key) => _tags.ContainsKey(key);

	public sealed class Serializer : CompositeSerializer<TagCollection> {
		protected override void Configure() {
			SkipConstructor = true;

			RegisterMember<ImmutableDictionary<TagKey, Tag>>(
				fieldNumber: 0u,
				memberName: nameof(_tags)
			);
		}
	}
}
