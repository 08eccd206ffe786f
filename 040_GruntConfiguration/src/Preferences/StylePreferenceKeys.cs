/*
 * Names the style preference keys as string constants whose values are their own identifiers.
 * Callers look up preferences by these strings, so renaming a constant changes the key itself.
 */
namespace Grunt.Configuration.Preferences;

/// <summary>
/// The keys of the style preferences the cloud configuration hands out; each key is its own name.
/// </summary>
public static class StylePreferenceKeys
{
    public const string AgendaFontSize = nameof(AgendaFontSize);
    public const string BorderColor = nameof(BorderColor);
    public const string BorderThickness = nameof(BorderThickness);
    public const string CategoryAxisThickness = nameof(CategoryAxisThickness);
    public const string ChartCategoryGap = nameof(ChartCategoryGap);
    public const string ChartFontSize = nameof(ChartFontSize);
    public const string FixedChartArea = nameof(FixedChartArea);
    public const string GanttFontSize = nameof(GanttFontSize);
    public const string GridlineThickness = nameof(GridlineThickness);
    /// <summary>
    /// The keys are plain strings in alphabetical order, and nothing here ties a key to a bool,
    /// double or colour value.
    /// </summary>
    public const string GridlineVisibility = nameof(GridlineVisibility);
    public const string LinePlotLineThickness = nameof(LinePlotLineThickness);
    public const string SeriesLabelsVisibility = nameof(SeriesLabelsVisibility);
    public const string ValueAxisThickness = nameof(ValueAxisThickness);
    public const string ValueAxisTitleVisibility = nameof(ValueAxisTitleVisibility);
    public const string ValueAxisVisibility = nameof(ValueAxisVisibility);
}
