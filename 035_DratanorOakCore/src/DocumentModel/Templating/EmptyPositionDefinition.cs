/*
 * Represents a position with no bounds, and Create hands out one shared instance that is built
 * lazily. Every EmptyPositionDefinition is equal and close to every other, so a fixed hash code
 * stays consistent with equality. It is not an IBoundsDefinition, so GetBounds returns null for
 * it, and its Serializer registers no members.
 */
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel.Templating;

public sealed class EmptyPositionDefinition : IPositionDefinition
{

	public static EmptyPositionDefinition Create() => s_instance.Value;

	private EmptyPositionDefinition() { }


	public bool Equals(IPositionDefinition? other) {
		if (ReferenceEquals(other, this)) {
			return true;
		}
		if (other is null) {
			return false;
		}
		return other is EmptyPositionDefinition;
	}

	public override bool Equals(object? obj) {
		if (ReferenceEquals(obj, this)) {
			return true;
		}
		if (obj is null) {
			return false;
		}
		if (obj is not IPositionDefinition other) {
			return false;
		}
		return Equals(other);
	}

	public override int GetHashCode() => -123816737;

	public bool IsCloseTo(IPositionDefinition other) => other is EmptyPositionDefinition;

	private static Lazy<EmptyPositionDefinition> s_instance = new(() => new EmptyPositionDefinition());

	public sealed class Serializer : CompositeSerializer<EmptyPositionDefinition> {
		protected override void Configure() {
			SkipConstructor = true;
		}
	}
}
