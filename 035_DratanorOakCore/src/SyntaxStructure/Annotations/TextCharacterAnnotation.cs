using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// テキスト文字情報。
/// </summary>
public sealed class TextCharacterAnnotation : ISyntaxNodeAnnotation
{
	/// <summary>
	/// インスタンスを初期化する。
	/// </summary>
	/// <param name="producer">作成元となるプロデューサー</param>
	/// <param name="character">文字</param>
	public TextCharacterAnnotation(ISyntaxNodeProducer producer, char character)
	{
		// Only the producer is checked; the character is a value type and is stored as given,
		// including control or whitespace characters.
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		// IsFilled is never assigned in this class, so it stays false for every character node
		// regardless of the character passed.
		Character = character;
	}

	/// <summary>
	/// 文字を取得する。
	/// </summary>
	public char Character { get; }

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
