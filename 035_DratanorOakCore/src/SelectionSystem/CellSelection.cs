/*
 * Wraps a cell structure key as a selection with value equality, so two selections of the same
 * cell compare equal and hash alike.
 */
using Dratanor.Oak.Core.Tables;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

[PublicAPI]
public class CellSelection
{
	public CellSelection(CellStructureKey cellStructureKey)
	{
		CellStructureKey = cellStructureKey;
	}

	public CellStructureKey CellStructureKey
	{
		get;
	}

	/// <summary>
	/// Null or any object that is not a CellSelection yields false.
	/// </summary>
	public override bool Equals(object? obj)
	{
		if (obj is CellSelection selection)
		{
			return CellStructureKey.Equals(selection.CellStructureKey);
		}

		return false;
	}

	public override int GetHashCode()
	{
		return CellStructureKey.GetHashCode();
	}
}
