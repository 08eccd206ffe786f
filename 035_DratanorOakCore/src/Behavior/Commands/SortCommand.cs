/*
 * Carries the parameters of a table sort: the table object, the dimension to sort along and the
 * direction. Table and dimension are checked for null on construction; the direction is stored as
 * given.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Selections;
using Dratanor.Oak.Core.Tables;
using System;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public sealed class SortCommand
	{
		public SortCommand(TableObject tableObject, StructureDimensionDefinition dimensionIndex, SortingDirection sortingDirection)
		{
			TableObject = tableObject ?? throw new ArgumentNullException(nameof(tableObject));
			DimensionIndex = dimensionIndex ?? throw new ArgumentNullException(nameof(dimensionIndex));
			SortingDirection = sortingDirection;
		}

		public StructureDimensionDefinition DimensionIndex { get; }

		public SortingDirection SortingDirection { get; }

		public TableObject TableObject { get; }
	}
}
