using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// 散布図に指定する注釈。
/// </summary>
public class ScatterPlotSyntaxAnnotation : IPlotSyntaxAnnotation
{
	/// <summary>
	/// インスタンスを初期化する
	/// </summary>
	/// <param name="producer">作成元となるプロデューサー。</param>
	/// <param name="plotKind">プロット種別。</param>
	/// <param name="verticalValueAxisConfiguration">縦系値軸配置情報。</param>
	/// <param name="horizontalValueAxisConfiguration">横系値軸配置情報。</param>
	/// <param name="sizeFactor">グループあたりの長さ。</param>
	public ScatterPlotSyntaxAnnotation(
		PlotDefinitionProducer producer,
		PlotKind plotKind,
		ValueAxisConfiguration verticalValueAxisConfiguration,
		ValueAxisConfiguration horizontalValueAxisConfiguration,
		double? sizeFactor)
	{
		// The producer is the only owner reference, and Producer returns this same object, so a
		// null here would break every later lookup by producer; it is rejected up front.
		Owner = producer ?? throw new ArgumentNullException(nameof(producer));
		PlotKind = plotKind;
		// Both axis configurations are required even though ValueAxisConfiguration only exposes
		// the vertical one, so the horizontal axis is kept solely through this property.
		VerticalValueAxisConfiguration =
			verticalValueAxisConfiguration ?? throw new ArgumentNullException(nameof(verticalValueAxisConfiguration));
		HorizontalValueAxisConfiguration =
			horizontalValueAxisConfiguration ??
			throw new ArgumentNullException(nameof(horizontalValueAxisConfiguration));
		SizeFactor = sizeFactor;
		// Scatter plots take no pseudo attributes from callers; the set always starts empty and
		// cannot be replaced, since the property has no setter.
		Attributes = ImmutableDictionary<string, object>.Empty;
		// The plot configuration is fixed to the empty value here, unlike the stacked annotation,
		// which receives it from the caller.
		PlotConfiguration = Chart.PlotConfiguration.Empty;
	}

	/// <summary>
	/// 擬似属性を取得する。
	/// </summary>
	public ImmutableDictionary<string, object> Attributes { get; }

	/// <summary>
	/// サブプロットが表示される方向を取得する。
	/// </summary>
	public ChartDirection ChartDirection => ChartDirection.Horizontal;

	/// <summary>
	/// ドメインを取得する。
	/// </summary>
	public FilterDomain Domain => FilterDomain.Graphics;

	/// <summary>
	/// 横系値軸配置情報を取得する。
	/// </summary>
	public ValueAxisConfiguration HorizontalValueAxisConfiguration { get; }

	/// <summary>
	/// Illustrator属性情報で塗りがあることを示す値を取得する。
	/// </summary>
	public bool IsFilled => false;

	/// <summary>
	/// オーナーを取得する。
	/// </summary>
	public PlotDefinitionProducer Owner { get; }

	/// <summary>
	/// プロット設定情報を取得する。
	/// </summary>
	public PlotConfiguration PlotConfiguration { get; }

	/// <summary>
	/// プロット種別を取得する。
	/// </summary>
	public PlotKind PlotKind { get; }

	/// <summary>
	/// 作成元となるプロデューサーを取得する。
	/// </summary>
	public ISyntaxNodeProducer Producer => Owner;

	/// <summary>
	/// Pitchをシリーズ数で割った値を取得する。
	/// </summary>
	public double? SizeFactor { get; }

	/// <summary>
	/// 値軸配置情報を取得する。
	/// </summary>
	public ValueAxisConfiguration ValueAxisConfiguration => VerticalValueAxisConfiguration;

	/// <summary>
	/// 縦系値軸配置情報を取得する。
	/// </summary>
	public ValueAxisConfiguration VerticalValueAxisConfiguration { get; }
}
