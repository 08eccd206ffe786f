/*
 * Wraps a Guid as its own key type, with equality, hashing and the == and != operators based on
 * the Guid alone. Empty and IsEmpty mark an unset key, CreateUnique draws a new Guid, and the
 * nested Serializer stores the Guid as field 0.
 */
using System.Diagnostics;

using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel.Keys;

[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
public struct GanttBracketKey : IEquatable<GanttBracketKey> {

	public static GanttBracketKey Empty => new(Guid.Empty);

	public static GanttBracketKey Create(Guid guid) => new(guid);

	public static GanttBracketKey CreateUnique() => new(Guid.NewGuid());

	/// <summary>
	/// This is the inverse of ToSerializedString: a string written by it parses back to an equal
	/// key. Text that is not a Guid makes Guid.Parse throw FormatException.
	/// </summary>
	public static GanttBracketKey FromSerializedString(string value) => new(Guid.Parse(value));

	public GanttBracketKey(Guid id) {
		Id = id;
	}

	private string DebuggerDisplay => $"{nameof(GanttBracketKey)} = {Id}";

	public Guid Id { get; }

	public bool IsEmpty => Id == Guid.Empty;

	public bool Equals(GanttBracketKey other) => Id.Equals(other.Id);

	public override bool Equals(object? obj) {
		if (obj is GanttBracketKey other) {
			return Equals(other);
		}

		return false;
	}

	public override int GetHashCode() => Id.GetHashCode();
	public string ToSerializedString() => Id.ToString();
	public override string ToString() => Id.ToString();

	public static bool operator ==(GanttBracketKey x, GanttBracketKey y) => x.Equals(y);
	public static bool operator !=(GanttBracketKey x, GanttBracketKey y) => !(x == y);

	public sealed class Serializer : CompositeSerializer<GanttBracketKey> {
		protected override void Configure() {
			SkipConstructor = true;

			RegisterMember<Guid>(
				fieldNumber: 0u,
				memberName: nameof(Id)
			);
		}
	}
}
