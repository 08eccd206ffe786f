using System.Collections.Immutable;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Processes.StructureProcesses;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// ガントチャートオブジェクトに注釈する。
/// </summary>
public sealed record GanttObjectSyntaxAnnotation(
	ImmutableArray<StructureDimensionResult> Columns,
	ImmutableArray<StructureDimensionResult> Rows,
	ISyntaxNodeProducer Producer
) : ITableStructuredObjectAnnotation
{
	/// <summary>
	/// ドメインを取得する
	/// </summary>
	public FilterDomain Domain => FilterDomain.None;

	/// <summary>
	/// IsFilledを取得する。
	/// </summary>
	public bool IsFilled => false;
}
