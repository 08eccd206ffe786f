using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// 文章フロー内のグラフィックオブジェクト。
/// </summary>
/// <example>
/// 箇条書きの矢印など。
/// </example>
public sealed class TextFlowGraphicsAnnotation : ISyntaxNodeAnnotation
{
	/// <summary>
	/// インスタンスを初期化する。
	/// </summary>
	/// <param name="producer">製造元となるノード。</param>
	/// <param name="skipParentFill">このグループノードのフィル属性を考慮しない。</param>
	public TextFlowGraphicsAnnotation(ISyntaxNodeProducer producer, bool skipParentFill = false)
	{
		// The producer is stored without a null check, unlike the other annotations, so this node
		// can exist with no producer.
		Producer = producer;
		// When true, later fill handling ignores the fill attribute of the enclosing group node
		// for this graphic; the default keeps the group's fill.
		SkipParentFill = skipParentFill;
	}

	/// <summary>
	/// ドメインを取得する。
	/// </summary>
	public FilterDomain Domain => FilterDomain.Graphics;

	/// <summary>
	/// Illustrator属性情報で塗りがあることを示す値を取得する。
	/// </summary>
	public bool IsFilled { get; } = true;

	/// <summary>
	/// 作成元となるプロデューサーを取得する。
	/// </summary>
	public ISyntaxNodeProducer Producer { get; }

	/// <summary>
	/// このグループノードのフィル属性を考慮しないフラグを取得する。
	/// </summary>
	public bool SkipParentFill { get; }
}
