/*
 * Wraps a structure dimension key as a selection whose equality comes only from that key, so
 * selections of the same dimension compare equal.
 */
using Dratanor.Oak.Core.Tables;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

[PublicAPI]
public class DimensionSelection
{
	public DimensionSelection(StructureDimensionKey structureDimensionKey)
	{
		StructureDimensionKey = structureDimensionKey;
	}

	public StructureDimensionKey StructureDimensionKey
	{
		get;
	}

	public override bool Equals(object? obj)
	{
		if (obj is DimensionSelection selection)
		{
			return StructureDimensionKey.Equals(selection.StructureDimensionKey);
		}

		return false;
	}

	/// <summary>
	/// Hashes the same key Equals compares, so equal selections land in the same set or dictionary
	/// bucket.
	/// </summary>
	public override int GetHashCode()
	{
		return StructureDimensionKey.GetHashCode();
	}
}
