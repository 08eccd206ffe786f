using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// テキストフローのグループノードに付与される。
/// 通常のグループノードと区別するため。
/// </summary>
public sealed class TextFlowSyntaxAnnotation : ISyntaxNodeAnnotation, IDataContainer
{
	/// <summary>
	/// インスタンスを初期化する
	/// </summary>
	/// <param name="producer">製造元となるノード</param>
	/// <param name="dataPointer">フロー本体（テキストの段落）のデータポインター。</param>
	public TextFlowSyntaxAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer)
	{
		// Both arguments are required, because this annotation marks a text flow group and must
		// point at the paragraph data behind it.
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		// The data pointer makes this annotation an IDataContainer, so consumers can reach the
		// paragraph from the group node itself.
		DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
	}

	/// <summary>
	/// A text flow that takes its text from the nearest ancestor holding data, such as the label it renders.
	/// </summary>
	public TextFlowSyntaxAnnotation(ISyntaxNodeProducer producer)
		: this(producer, InheritDataPointer.Instance)
	{
	}

	/// <summary>
	/// データ ポインターを取得する。
	/// </summary>
	public IDataPointer DataPointer { get; }

	/// <summary>
	/// ドメインを取得する。
	/// </summary>
	public FilterDomain Domain => FilterDomain.Text;

	/// <summary>
	/// Illustrator属性情報で塗りがあることを示す値を取得する。
	/// </summary>
	public bool IsFilled { get; }

	/// <summary>
	/// 作成元となるプロデューサーを取得する。
	/// </summary>
	public ISyntaxNodeProducer Producer { get; }
}
