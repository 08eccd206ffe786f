/*
 * Wraps a Guid as its own key type for page slots, which SlotPositionDefinition uses as its claim
 * key. Equality, hashing and the == and != operators depend on the Guid alone. Empty and IsEmpty
 * mark an unset key, CreateUnique draws a new Guid, and the nested Serializer stores the Guid as
 * field 0.
 */
using System.Diagnostics;

using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel.Templating;

[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
public struct PageSlotKey : IEquatable<PageSlotKey> {

	public static PageSlotKey Empty => new(Guid.Empty);

	public static PageSlotKey Create(Guid guid) => new(guid);

	public static PageSlotKey CreateUnique() => new(Guid.NewGuid());

	/// <summary>
	/// Parses text written by ToSerializedString back into an equal key. Text that is not a Guid
	/// makes Guid.Parse throw.
	/// </summary>
	public static PageSlotKey FromSerializedString(string value) => new(Guid.Parse(value));

	public PageSlotKey(Guid id) {
		Id = id;
	}

	private string DebuggerDisplay => $"{nameof(PageSlotKey)} = {Id}";

	public Guid Id { get; }

	public bool IsEmpty => Id == Guid.Empty;

	public bool Equals(PageSlotKey other) => Id.Equals(other.Id);

	public override bool Equals(object? obj) {
		if (obj is PageSlotKey other) {
			return Equals(other);
		}

		return false;
	}

	public override int GetHashCode() => Id.GetHashCode();
	public string ToSerializedString() => Id.ToString();
	public override string ToString() => Id.ToString();

	public static bool operator ==(PageSlotKey x, PageSlotKey y) => x.Equals(y);
	public static bool operator !=(PageSlotKey x, PageSlotKey y) => !(x == y);

	public sealed class Serializer : CompositeSerializer<PageSlotKey> {
		protected override void Configure() {
			SkipConstructor = true;

			RegisterMember<Guid>(
				fieldNumber: 0u,
				memberName: nameof(Id)
			);
		}
	}
}
