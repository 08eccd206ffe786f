using System.Diagnostics;
using System.Runtime.CompilerServices;

using Dratanor.Serialization.Composites;

using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// Defines a structure dimension key.
/// </summary>
/// <param name="Id">
/// The ID.
/// </param>
[UsedImplicitly]
[DebuggerDisplay(@"{DebuggerDisplay, nq}")]
public readonly record struct StructureDimensionKey([property: UsedImplicitly] Guid Id)
	: IComparable<StructureDimensionKey>, IEquatable<StructureDimensionKey>
{
	/// <summary>
	/// Gets an empty key.
	/// </summary>
	public static StructureDimensionKey Empty => new StructureDimensionKey(Guid.Empty);

	/// <summary>
	/// Gets identification.
	/// </summary>

	public Guid Id { get; init; } = Id;

	/// <summary>
	/// Creates a new unique key.
	/// </summary>
	/// <returns>
	/// The <see cref="StructureDimensionKey" />.
	/// </returns>
	public static StructureDimensionKey CreateUnique()
	{
		// A new GUID per call makes a collision so unlikely that callers can treat the key as
		// unique.
		return new StructureDimensionKey(Guid.NewGuid());
	}

	[UsedImplicitly]
	private string DebuggerDisplay => $"Structure key = {Id}";

	/// <summary>
	/// Gets a value indicating whether the key is empty.
	/// </summary>
	public bool IsEmpty => Id == Guid.Empty;

	/// <inheritdoc />
	public int CompareTo(StructureDimensionKey other)
	{
		// Order follows Guid comparison, so it is stable between runs but carries no meaning such
		// as creation order.
		return Id.CompareTo(other.Id);
	}

	/// <inheritdoc />
	public bool Equals(StructureDimensionKey other)
	{
		// Equality is defined through CompareTo so that ==, Equals and the ordering operators
		// always agree, with GetHashCode using the same Id.
		return CompareTo(other) == 0;
	}

	/// <inheritdoc />
	public override int GetHashCode()
	{
		return Id.GetHashCode();
	}

	/// <inheritdoc />
	public override string ToString()
	{
		return Id.ToString();
	}

	/// <summary>
	/// Returns true if left key is lesser than right key.
	/// </summary>
	public static bool operator <(StructureDimensionKey x, StructureDimensionKey y)
	{
		return x.CompareTo(y) < 0;
	}

	/// <summary>
	/// Returns true if left key is greater than right key.
	/// </summary>
	public static bool operator >(StructureDimensionKey x, StructureDimensionKey y)
	{
		return x.CompareTo(y) > 0;
	}

	/// <summary>
	/// The key is stored as its Guid alone at index 0; a new member would need a new index.
	/// </summary>
	[Serializer<StructureDimensionKey, Serializer>]
	public sealed class Serializer : CompositeSerializer<StructureDimensionKey>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<Guid>(0, nameof(Id));
		}
	}
}
