/*
 * Supplies built-in feature flag values from a fixed table, answering only for the keys it lists
 * and exposing each one as a source named Default.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// The flags a release sets where Configuration.xml leaves them unset.
/// </summary>
public sealed class DefaultFeatureFlagConfiguration : IFeatureFlagConfiguration
{
    private static readonly ImmutableDictionary<string, bool> s_flags = new Dictionary<string, bool>
    {
        ["AlwaysNewUIWindows"] = false,
        ["ChartAuxiliaries"] = true,
        ["Charts"] = true,
        ["CheckVersion"] = true,
        ["DebugEnvironment"] = false,
        ["DefaultAllowOverflowForCharts"] = true,
        ["DeleteDimensions"] = true,
        ["DeveloperTab"] = false,
        ["DisableSmartSelectionForNative"] = false,
        ["DynamicText"] = false,
        ["FailOnBindingError"] = false,
        ["ImageModifiers"] = true,
        ["IntegrationTestHost"] = false,
        ["IsDataModifierEnabled"] = false,
        ["IsStaticCustomizationStackEnabledInVisualGrid"] = true,
        ["LocalWebServer"] = false,
        ["LogErrorsToWeb"] = true,
        ["MetricsTracking"] = true,
        ["NativeCopyCutCopyPasteDuplicate"] = false,
        ["PageObjectTemplates"] = true,
        ["ReadSpreadsheetML"] = true,
        ["SavePageObjectAsTemplate"] = true,
        ["ShowGruntColors"] = false,
        ["ShowLegacyModifiers"] = false,
        ["UnsupportedCharts"] = false,
        ["UpdateAllDataConnections"] = true,
        ["VisualGridSorting"] = true,
        ["WaterfallMoveToBase"] = true,
    }.ToImmutableDictionary();

    /// <summary>
    /// An unknown key returns null rather than false, so a caller can tell an unlisted flag from
    /// one that is set off.
    /// </summary>
    public bool? IsEnabled(string key) => s_flags.TryGetValue(key, out var value) ? value : null;

    /// <summary>
    /// No string settings are defined here; every key returns null.
    /// </summary>
    public string? GetString(string key) => null;

    public IEnumerable<FeatureFlagSource> GetSources() =>
        s_flags.Select(x => new FeatureFlagSource(x.Key, x.Value, "Default"));
}
