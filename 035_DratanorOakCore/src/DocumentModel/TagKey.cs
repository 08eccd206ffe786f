/*
 * Wraps a Guid as a separate key type for tags, so the compiler keeps tag keys apart from other
 * Guid-based keys. Equality, hashing and the == and != operators depend on the Guid alone, and
 * both string forms are its Guid text. The nested Serializer stores the Guid as field 0.
 */
using System.Diagnostics;

using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
public struct TagKey : IEquatable<TagKey>
{
	public static TagKey Create(Guid guid) => new(guid);
	public static TagKey CreateUnique() => new(Guid.NewGuid());

	public TagKey(Guid id)
	{
		Id = id;
	}

	private string DebuggerDisplay => $"Tag key = {Id}";

	public Guid Id { get; }

	public bool Equals(TagKey other) => Id.Equals(other.Id);

	public override bool Equals(object? obj)
	{
		if (obj is TagKey other)
		{
			return Equals(other);
		}

		return false;
	}

	public override int GetHashCode() => Id.GetHashCode();

	public string ToSerializedString() => Id.ToString();

	public override string ToString() => Id.ToString();

	public static bool operator ==(TagKey x, TagKey y) => x.Equals(y);

	public static bool operator !=(TagKey x, TagKey y) => !(x == y);

	public sealed class Serializer : CompositeSerializer<TagKey>
	{
		protected override void Configure()
		{
			SkipConstructor = true;

			RegisterMember<Guid>(
				fieldNumber: 0u,
				memberName: nameof(Id)
			);
		}
	}
}
