/*
 * Layers per-setting overrides over another plot preference configuration. Each property reads the
 * override first and uses the wrapped configuration only when the override is null, so an unset
 * override has no effect. Values are resolved on every read, so later changes in the wrapped
 * configuration still show through wherever no override is set.
 */
namespace Dratanor.Oak.Core.Configuration;

using Dratanor.Oak.Core.Theming;

public sealed class CustomizedPlotPreferenceContainer : IPlotPreferenceConfiguration
{
	private readonly IPlotPreferenceConfiguration _inner;
	private readonly PlotPreferenceOverrides _overrides;

	public CustomizedPlotPreferenceContainer(IPlotPreferenceConfiguration inner, PlotPreferenceOverrides overrides)
	{
		// Both collaborators are required, and a null for either throws at construction rather
		// than on the first property read.
		this._inner = inner ?? throw new ArgumentNullException(nameof(inner));
		this._overrides = overrides ?? throw new ArgumentNullException(nameof(overrides));
	}

	/// <summary>
	/// For non-nullable results the override decides only when it is set: a null override with an
	/// inner value of true gives true, while an override of false gives false whatever the inner
	/// value is.
	/// </summary>
	public bool AllowSeriesLabels => this._overrides.AllowSeriesLabels ?? this._inner.AllowSeriesLabels;

	/// <summary>
	/// An override can replace an inner color but can never clear it to null, because a null
	/// override always defers to the inner value.
	/// </summary>
	public IColorPointer? BorderColor => this._overrides.BorderColor ?? this._inner.BorderColor;

	public double? BorderThickness => this._overrides.BorderThickness ?? this._inner.BorderThickness;

	public double? CategoryAxisThickness => this._overrides.CategoryAxisThickness ?? this._inner.CategoryAxisThickness;

	public double? ChartCategoryGap => this._overrides.ChartCategoryGap ?? this._inner.ChartCategoryGap;

	public double? ChartFontSize => this._overrides.ChartFontSize ?? this._inner.ChartFontSize;

	public IColorPointer? DefaultAuxiliaryRectangleFillColor => this._overrides.DefaultAuxiliaryRectangleFillColor ?? this._inner.DefaultAuxiliaryRectangleFillColor;

	public IColorPointer? DefaultAuxiliaryTextBoxFillColor => this._overrides.DefaultAuxiliaryTextBoxFillColor ?? this._inner.DefaultAuxiliaryTextBoxFillColor;

	public bool FixedChartArea => this._overrides.FixedChartArea ?? this._inner.FixedChartArea;

	public double GridlineThickness => this._overrides.GridlineThickness ?? this._inner.GridlineThickness;

	public bool? GridlineVisibility => this._overrides.GridlineVisibility ?? this._inner.GridlineVisibility;

	public double? LinePlotLineThickness => this._overrides.LinePlotLineThickness ?? this._inner.LinePlotLineThickness;

	public bool? SeriesLabelsVisibility => this._overrides.SeriesLabelsVisibility ?? this._inner.SeriesLabelsVisibility;

	public double ValueAxisThickness => this._overrides.ValueAxisThickness ?? this._inner.ValueAxisThickness;

	public bool? ValueAxisTitleVisibility => this._overrides.ValueAxisTitleVisibility ?? this._inner.ValueAxisTitleVisibility;

	public bool? ValueAxisVisibility => this._overrides.ValueAxisVisibility ?? this._inner.ValueAxisVisibility;
}
