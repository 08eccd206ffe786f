/*
 * Merge direction: columns only, rows only, or both in the stated order, as the Description texts
 * give.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using System.ComponentModel;

public enum PrimaryMergeDirection
{
	[Description("Columns only")]
	Columns,

	[Description("Rows only")]
	Rows,

	[Description("Columns, then rows")]
	ColumnsThenRows,

	[Description("Rows, then columns")]
	RowsThenColumns
}
