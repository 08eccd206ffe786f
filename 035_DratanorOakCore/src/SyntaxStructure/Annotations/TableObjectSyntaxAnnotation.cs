using System.Collections.Immutable;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Processes.StructureProcesses;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// 表オブジェクトに注釈する。
/// </summary>
public sealed record TableObjectSyntaxAnnotation
(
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
