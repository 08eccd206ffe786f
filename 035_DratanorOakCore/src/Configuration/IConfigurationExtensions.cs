/*
 * Adds named boolean shortcuts to IConfiguration through a C# extension block. Each shortcut is a
 * single IsEnabled call for one feature key, so it uses whatever resolution rule the configuration
 * implements.
 */
using global::Grunt.Configuration;

namespace Dratanor.Oak.Core.Configuration;

public static class IConfigurationExtensions
{
	extension(IConfiguration configuration)
	{
		public bool ErrorPageFeatureEnabled =>
			configuration.IsEnabled(FeatureFlags.ErrorPageObject);

		public bool FetchWebAssetsOnLoad =>
			configuration.IsEnabled(FeatureFlags.FetchWebAssetsOnLoad);

		public bool RadarChartEnabled =>
			configuration.IsEnabled(FeatureFlags.RadarChart);

		public bool AiChatTableEnabled =>
			configuration.IsEnabled(FeatureFlags.AiChatTable);

		public bool AiChatGanttEnabled =>
			configuration.IsEnabled(FeatureFlags.AiChatGantt);

		// Uses a literal key instead of a FeatureFlags constant, so this string must match the
		// flag's name exactly as it is spelled where the flag is defined.
		public bool DeferToolLoadingEnabled =>
			configuration.IsEnabled("AiChatDeferToolLoading");
	}
}
