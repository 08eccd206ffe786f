/*
 * Gives each feature flag key as a string constant equal to its own identifier, so renaming a
 * constant also changes the key that is read at run time. Because the values are const, they are
 * copied into any code that uses them when that code is compiled.
 */
namespace Grunt.Configuration;

/// <summary>
/// The keys of the feature flags the add-in reads by name; each key is the flag's own name.
/// </summary>
public static class FeatureFlags
{
    public const string AiChatGantt = nameof(AiChatGantt);
    public const string AiChatTable = nameof(AiChatTable);
    public const string AssetLinkDeliveryOrigins = nameof(AssetLinkDeliveryOrigins);
    public const string AssetLinkOrigins = nameof(AssetLinkOrigins);
    public const string DefaultAllowOverflowForCharts = nameof(DefaultAllowOverflowForCharts);
    public const string DratanorApiBaseUrl = nameof(DratanorApiBaseUrl);
    public const string ErrorPageObject = nameof(ErrorPageObject);
    public const string FetchWebAssetsOnLoad = nameof(FetchWebAssetsOnLoad);
    public const string GruntApiBaseUrl = nameof(GruntApiBaseUrl);
    public const string LegacyDratanorApiBaseUrl = nameof(LegacyDratanorApiBaseUrl);
    /// <summary>
    /// The Uri and Url variants here and below are separate keys, and each spelling names its own
    /// flag.
    /// </summary>
    public const string LegacyGruntApiBaseUri = nameof(LegacyGruntApiBaseUri);
    public const string LegacyGruntApiBaseUrl = nameof(LegacyGruntApiBaseUrl);
    public const string PublicApiBaseUri = nameof(PublicApiBaseUri);
    public const string PublicApiBaseUrl = nameof(PublicApiBaseUrl);
    public const string RadarChart = nameof(RadarChart);
    public const string SeriesLabels = nameof(SeriesLabels);
}
