/*
 * Keeps a live snapshot of chart styling settings drawn from configuration. The constructor reads
 * two feature flags once, then subscribes to one style preference stream per setting. Each
 * emission writes the matching property through a small setter, so readers see the latest pushed
 * value. Most settings become null when their preference is cleared, but gridline and value axis
 * thickness fall back to 0.5. Disposing ends every subscription, and after that the values stay at
 * their last state.
 */
namespace Dratanor.Oak.Core.Configuration;

using Dratanor.Oak.Core.Theming;
using global::Grunt.Chromatics;
using global::Grunt.Configuration;
using global::Grunt.Configuration.Preferences;
using System.Reactive.Disposables;
using System.Reactive.Linq;

public sealed class PlotPreferenceContainer : IPlotPreferenceConfiguration, IDisposable
{
	private readonly IDisposable _subscription;

	public PlotPreferenceContainer(IConfiguration configuration)
	{
		// Seeds the chart-area and series-label values before any stream emits. FixedChartArea is
		// the inverse of the allow-overflow flag and may later be replaced by the combined stream,
		// while AllowSeriesLabels never changes afterwards.
		this.FixedChartArea = !configuration.IsEnabled(FeatureFlags.DefaultAllowOverflowForCharts);
		this.AllowSeriesLabels = configuration.IsEnabled(FeatureFlags.SeriesLabels);

		// MapProperties is a lazy iterator, so the subscriptions are created only when this call
		// enumerates it. The composite keeps them all so that a single Dispose ends them.
		this._subscription = StableCompositeDisposable.Create(this.MapProperties(configuration));
	}

	public bool AllowSeriesLabels { get; }

	public IColorPointer? BorderColor { get; private set; }

	public double? BorderThickness { get; private set; }

	public double? CategoryAxisThickness { get; private set; }

	public double? ChartCategoryGap { get; private set; }

	public double? ChartFontSize { get; private set; }

	public bool FixedChartArea { get; private set; }

	/// <summary>
	/// Because this is non-nullable, it reads 0 until the first gridline thickness emission
	/// arrives; ValueAxisThickness behaves the same way.
	/// </summary>
	public double GridlineThickness { get; private set; }

	public bool? GridlineVisibility { get; private set; }

	public double? LinePlotLineThickness { get; private set; }

	public bool? SeriesLabelsVisibility { get; private set; }

	public double ValueAxisThickness { get; private set; }

	public bool? ValueAxisTitleVisibility { get; private set; }

	public bool? ValueAxisVisibility { get; private set; }

	/// <summary>
	/// Both default fills build a new pointer on each read rather than caching one.
	/// </summary>
	public IColorPointer? DefaultAuxiliaryRectangleFillColor =>
		new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor);

	public IColorPointer? DefaultAuxiliaryTextBoxFillColor =>
		ColorPointer.FromColor(Colors.Transparent);

	private const double c_gridlineDefaultThickness = 0.5;
	private const double c_valueAxisDefaultThickness = 0.5;

	private IEnumerable<IDisposable> MapProperties(IConfiguration configuration)
	{
		yield return configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.GridlineThickness)
			.Subscribe(SetGridlineThickness);

		yield return configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.ValueAxisThickness)
			.Subscribe(SetValueAxisThickness);

		yield return configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.ChartCategoryGap)
			.Subscribe(SetChartCategoryGap);

		yield return configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.CategoryAxisThickness)
			.Subscribe(SetCategoryAxisThickness);

		yield return configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.LinePlotLineThickness)
			.Subscribe(SetLinePlotLineThickness);

		yield return configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.ChartFontSize)
			.Subscribe(SetChartFontSize);

		yield return configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.BorderThickness)
			.Subscribe(SetBorderThickness);

		yield return configuration
			.StylePreferenceObservable<BoolStylePreferenceValue>(StylePreferenceKeys.GridlineVisibility)
			.Subscribe(SetGridlineVisibility);

		yield return configuration
			.StylePreferenceObservable<BoolStylePreferenceValue>(StylePreferenceKeys.ValueAxisVisibility)
			.Subscribe(SetValueAxisVisibility);

		yield return configuration
			.StylePreferenceObservable<BoolStylePreferenceValue>(StylePreferenceKeys.ValueAxisTitleVisibility)
			.Subscribe(SetValueAxisTitleVisibility);

		yield return configuration
			.StylePreferenceObservable<BoolStylePreferenceValue>(StylePreferenceKeys.SeriesLabelsVisibility)
			.Subscribe(SetSeriesLabelsVisibility);

		yield return configuration
			.StylePreferenceObservable<ColorStylePreferenceValue>(StylePreferenceKeys.BorderColor)
			.Subscribe(SetBorderColor);

		// CombineLatest emits only once both the preference and the flag have produced a value,
		// then again whenever either changes. Until then the constructor's seeded value stands.
		yield return configuration
			.StylePreferenceObservable<BoolStylePreferenceValue>(StylePreferenceKeys.FixedChartArea)
			.CombineLatest(
				 configuration.IsEnabledObservable(FeatureFlags.DefaultAllowOverflowForCharts),
				 ResolveFixedChartArea)
			.Subscribe(x => this.FixedChartArea = x);
	}

	private static bool ResolveFixedChartArea(BoolStylePreferenceValue? preference, bool legacyAllowOverflowFlag)
	{
		// An explicit preference wins. Otherwise the area is fixed unless overflow is allowed: no
		// preference with the flag true gives false, and a preference of true gives true whatever
		// the flag is.
		return preference?.Value ?? !legacyAllowOverflowFlag;
	}

	private void SetBorderColor(ColorStylePreferenceValue? x)
	{
		// Only the red, green and blue channels are copied into the pointer, and a cleared
		// preference clears the color.
		this.BorderColor = x != null ? ColorPointer.FromRgb(x.Color.R, x.Color.G, x.Color.B) : null;
	}

	private void SetBorderThickness(DoubleStylePreferenceValue? x)
	{
		this.BorderThickness = x?.Value;
	}

	private void SetCategoryAxisThickness(DoubleStylePreferenceValue? x)
	{
		this.CategoryAxisThickness = x?.Value;
	}

	private void SetChartCategoryGap(DoubleStylePreferenceValue? x)
	{
		this.ChartCategoryGap = x?.Value;
	}

	private void SetChartFontSize(DoubleStylePreferenceValue? x)
	{
		this.ChartFontSize = x?.Value;
	}

	private void SetGridlineThickness(DoubleStylePreferenceValue? x)
	{
		// A cleared preference restores the 0.5 default instead of null, which keeps the property
		// non-nullable.
		this.GridlineThickness = x == null ? c_gridlineDefaultThickness : x.Value;
	}

	private void SetGridlineVisibility(BoolStylePreferenceValue? x)
	{
		this.GridlineVisibility = x?.Value;
	}

	private void SetLinePlotLineThickness(DoubleStylePreferenceValue? x)
	{
		this.LinePlotLineThickness = x?.Value;
	}

	private void SetSeriesLabelsVisibility(BoolStylePreferenceValue? x)
	{
		this.SeriesLabelsVisibility = x?.Value;
	}

	private void SetValueAxisThickness(DoubleStylePreferenceValue? x)
	{
		this.ValueAxisThickness = x == null ? c_valueAxisDefaultThickness : x.Value;
	}

	private void SetValueAxisTitleVisibility(BoolStylePreferenceValue? x)
	{
		this.ValueAxisTitleVisibility = x?.Value;
	}

	private void SetValueAxisVisibility(BoolStylePreferenceValue? x)
	{
		this.ValueAxisVisibility = x?.Value;
	}

	public void Dispose()
	{
		this._subscription.Dispose();
	}
}
