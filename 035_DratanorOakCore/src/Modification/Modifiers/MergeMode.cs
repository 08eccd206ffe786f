/*
 * Merge criteria; their Description texts name adjacent cells, similar values and empty cells.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using System.ComponentModel;

public enum MergeMode
{
	[Description("Adjacent cells")]
	ByTarget,
	[Description("Similar values")]
	SimilarValues,
	[Description("Empty cells")]
	EmptyCells
}
