using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// シリーズに対するラベル情報。
/// </summary>
/// <param name="Producer">作成元となるプロデューサー。</param>
/// <param name="DataPointer">表示ラベルのデータポインター。</param>
/// <param name="LabelPlacement">データラベルの配置情報。</param>
/// <param name="Type">シリーズラベルの用途。</param>
public sealed record SeriesLabelAnnotation(
	ISyntaxNodeProducer Producer,
	IDataPointer DataPointer,
	ILabelPlacement LabelPlacement,
	SeriesLabelType Type = SeriesLabelType.Default
	) : IStandardLabelAnnotation
{
	/// <summary>
	/// ドメインを取得する。
	/// </summary>
	public FilterDomain Domain => FilterDomain.Text;

	/// <summary>
	/// Illustrator属性情報で塗りがあることを示す値を取得する。
	/// </summary>
	public bool IsFilled => true;
}
