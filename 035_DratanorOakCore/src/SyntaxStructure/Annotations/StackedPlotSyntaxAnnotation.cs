using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// 積み上げグラフに指定する注釈。
/// </summary>
public sealed class StackedPlotSyntaxAnnotation : IStackedPlotSyntaxAnnotation
{
	private readonly PlotDefinitionProducer _producer;

	/// <summary>
	/// インスタンスを初期化する
	/// </summary>
	/// <param name="producer">作成元となるプロデューサー。</param>
	/// <param name="plotKind">プロット種別。</param>
	/// <param name="chartDirection">サブプロットの方向。</param>
	/// <param name="valueAxisConfiguration">値軸配置情報。</param>
	/// <param name="attributes">擬似属性。</param>
	/// <param name="plotConfiguration">プロット設定情報。</param>
	public StackedPlotSyntaxAnnotation(
		PlotDefinitionProducer producer,
		PlotKind plotKind,
		ChartDirection chartDirection,
		ValueAxisConfiguration valueAxisConfiguration,
		ImmutableDictionary<string, object> attributes,
		PlotConfiguration plotConfiguration
		)
	{
		// Owner and Producer both return this one field, so the typed Owner and the interface
		// Producer can never point at different objects.
		_producer = producer ?? throw new ArgumentNullException(nameof(producer));
		PlotKind = plotKind;
		ChartDirection = chartDirection;
		// The value axis configuration is required, while attributes and plotConfiguration are
		// stored as given with no null check, so callers must pass real instances.
		ValueAxisConfiguration = valueAxisConfiguration ?? throw new ArgumentNullException(nameof(valueAxisConfiguration));
		// The shorter constructor passes an empty immutable dictionary here, so callers that have
		// no pseudo attributes never need to build one themselves.
		Attributes = attributes;
		// Unlike the scatter annotation, the plot configuration comes from the caller, so each
		// stacked plot can carry its own settings.
		PlotConfiguration = plotConfiguration;
	}

	/// <summary>
	/// インスタンスを初期化する
	/// </summary>
	/// <param name="producer">作成元となるプロデューサー。</param>
	/// <param name="plotKind">プロット種別。</param>
	/// <param name="chartDirection">サブプロットの方向。</param>
	/// <param name="valueAxisConfiguration">値軸プロット情報。</param>
	/// <param name="plotConfiguration">プロット設定情報。</param>
	public StackedPlotSyntaxAnnotation(
		PlotDefinitionProducer producer,
		PlotKind plotKind,
		ChartDirection chartDirection,
		ValueAxisConfiguration valueAxisConfiguration,
		PlotConfiguration plotConfiguration
		)
		: this(producer, plotKind, chartDirection, valueAxisConfiguration, ImmutableDictionary<string, object>.Empty, plotConfiguration)
	{
	}

	/// <summary>
	/// 擬似属性を取得する。
	/// </summary>
	public ImmutableDictionary<string, object> Attributes { get; }

	/// <summary>
	/// サブプロットの方向を取得する。
	/// </summary>
	public ChartDirection ChartDirection { get; }

	/// <summary>
	/// ドメインを取得する。
	/// </summary>
	public FilterDomain Domain => FilterDomain.Graphics;

	/// <summary>
	/// Illustrator属性情報で塗りがあることを示す値を取得する。
	/// </summary>
	public bool IsFilled { get; }

	/// <summary>
	/// オーナーを取得する。
	/// </summary>
	public PlotDefinitionProducer Owner => _producer;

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
	public ISyntaxNodeProducer Producer => _producer;

	/// <summary>
	/// 値軸配置情報を取得する。
	/// </summary>
	public ValueAxisConfiguration ValueAxisConfiguration { get; }
}
