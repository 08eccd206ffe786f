using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// 図形に指定する注釈。
/// </summary>
public sealed class ShapeSyntaxAnnotation : IGraphicsSyntaxAnnotation, ISelectableAnnotation
{
	/// <summary>
	/// インスタンスを初期化する。
	/// </summary>
	/// <param name="producer">Producer instance owning the shape details</param>
	public ShapeSyntaxAnnotation(ISyntaxNodeProducer producer)
	{
		// A shape must always know its producer, because selection and filtering group graphics
		// nodes by the producer that made them.
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
	}

	/// <summary>
	/// ドメインを取得する。
	/// </summary>
	public FilterDomain Domain => FilterDomain.Graphics;

	/// <summary>
	/// 作成元となるプロデューサーを取得する。
	/// </summary>
	public ISyntaxNodeProducer Producer { get; }

	/// <summary>
	/// Is the graphic filled
	/// </summary>
	public bool IsFilled { get; } = true;
}
