using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// パス幅が一定の積み上げ増減表現線を表現するための擬似要素。
/// </summary>
/// <example>
/// 棒グラフの積み上げ要素の数値の跳ね幅を示す増減点線。
/// </example>
public sealed class StackedCagrAuxiliaryAnnotation : ICagrAuxiliarySyntaxAnnotation
{
	/// <summary>
	/// インスタンスを初期化する。
	/// </summary>
	/// <param name="producer">作成元となるプロデューサー。</param>
	/// <param name="auxiliaryKey">擬似要素修正キー。</param>
	/// <param name="fromCategory">左項目定義キー。</param>
	/// <param name="toCategory">右項目定義キー。</param>
	/// <param name="chartDirection">区分の方向。</param>
	public StackedCagrAuxiliaryAnnotation(
		ISyntaxNodeProducer producer,
		ModifierAuxiliaryKey auxiliaryKey,
		StructureDimensionKey fromCategory,
		StructureDimensionKey toCategory,
		ChartDirection chartDirection)
	{
		// Only the producer is checked; the two category keys and the direction are stored as
		// given and are not compared, so from and to may be equal.
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		// The auxiliary key identifies which modifier entry this pseudo element belongs to, so it
		// must match the key used when the modifier is applied.
		AuxiliaryKey = auxiliaryKey;
		// FromCategory and ToCategory give the left and right ends of the line; FromSeries and
		// ToSeries are always null here, so this line is tied to categories only, not to one
		// series.
		FromCategory = fromCategory;
		ToCategory = toCategory;
		// The direction decides along which axis the two categories are laid out, so it must match
		// the chart the line is drawn on.
		ChartDirection = chartDirection;
	}

	/// <summary>
	/// 擬似要素修正キーを取得する。
	/// </summary>
	public ModifierAuxiliaryKey AuxiliaryKey { get; }

	/// <summary>
	/// 擬似要素の種類を取得する。
	/// </summary>
	public AuxiliaryType AuxiliaryType => AuxiliaryType.StackedCagr;

	/// <summary>
	/// 区分の方向を取得する。
	/// </summary>
	public ChartDirection ChartDirection { get; }

	/// <summary>
	/// ドメインを取得する。
	/// </summary>
	public FilterDomain Domain => FilterDomain.Graphics;

	/// <summary>
	/// 左項目定義キーを取得する。
	/// </summary>
	public StructureDimensionKey FromCategory { get; }

	/// <summary>
	/// 左系列を取得する。
	/// </summary>
	public SeriesKey? FromSeries => null;

	/// <summary>
	/// Illustrator属性情報で塗りがあることを示す値を取得する。
	/// </summary>
	public bool IsFilled { get; }

	/// <summary>
	/// プロットグループ情報付与要素。
	/// </summary>
	public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }

	/// <summary>
	/// 作成元となるプロデューサーを取得する。
	/// </summary>
	public ISyntaxNodeProducer Producer { get; }

	/// <summary>
	/// 右項目定義キーを取得する。
	/// </summary>
	public StructureDimensionKey ToCategory { get; }

	/// <summary>
	/// 右系列を取得する。
	/// </summary>
	public SeriesKey? ToSeries => null;
}
