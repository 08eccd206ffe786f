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
public sealed class StackedValueJumpAuxiliaryAnnotation : IAuxiliarySyntaxAnnotation, IDataContainer
{
	/// <summary>
	/// インスタンスを初期化する。
	/// </summary>
	/// <param name="producer">作成元となるプロデューサー。</param>
	/// <param name="auxiliaryKey">擬似要素修正キー。</param>
	/// <param name="fromCategory">左項目定義キー。</param>
	/// <param name="toCategory">右項目定義キー。</param>
	/// <param name="chartDirection">区分の方向。</param>
	public StackedValueJumpAuxiliaryAnnotation(
		ISyntaxNodeProducer producer,
		ModifierAuxiliaryKey auxiliaryKey,
		StructureDimensionKey fromCategory,
		StructureDimensionKey toCategory,
		ChartDirection chartDirection)
	{
		// Only the producer is checked; the other keys and the direction are stored as given,
		// matching the growth-line annotation.
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		// The auxiliary key ties this jump line to its modifier entry, so later changes to the
		// line find it through this key.
		AuxiliaryKey = auxiliaryKey;
		FromCategory = fromCategory;
		ToCategory = toCategory;
		ChartDirection = chartDirection;

		// The data pointer is always the shared sum-series instance and never comes from the
		// caller, so the jump is always measured on the stacked total, not on a single series.
		DataPointer = SumSeriesDataPointer.Instance;
	}

	/// <summary>
	/// 擬似要素修正キーを取得する。
	/// </summary>
	public ModifierAuxiliaryKey AuxiliaryKey { get; }

	/// <summary>
	/// 擬似要素の種類を取得する。
	/// </summary>
	public AuxiliaryType AuxiliaryType => AuxiliaryType.StackedValueJump;

	/// <summary>
	/// 区分の方向を取得する。
	/// </summary>
	public ChartDirection ChartDirection { get; }

	/// <summary>
	/// 増減表現するときに使用されるデータポインター。
	/// </summary>
	public IDataPointer DataPointer { get; }

	/// <summary>
	/// ドメインを取得する。
	/// </summary>
	public FilterDomain Domain => FilterDomain.Graphics;

	/// <summary>
	/// 左項目定義キーを取得する。
	/// </summary>
	public StructureDimensionKey FromCategory { get; }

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
}
