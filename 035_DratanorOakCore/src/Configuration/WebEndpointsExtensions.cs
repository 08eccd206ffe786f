/*
 * Picks the endpoint preset from two feature flags and exposes it as a property on both
 * configuration interfaces. The local flag wins over the staging flag, and production is the
 * fallback.
 */
using Grunt.Configuration;

namespace Dratanor.Oak.Core.Configuration
{
    public static class WebEndpointsExtensions
    {
        private static WebEndpoints Select(bool local, bool staging) =>
            local ? WebEndpoints.Local :
            staging ? WebEndpoints.Staging :
            WebEndpoints.Production;

        extension(IConfiguration configuration)
        {
            public WebEndpoints WebEndpoints =>
                Select(configuration.IsEnabled("LocalWebServer"), configuration.IsEnabled("StagingWebServer"));
        }

        extension(IFeatureFlagConfiguration configuration)
        {
            // Comparing with true treats any result other than true as off.
            public WebEndpoints WebEndpoints =>
                Select(configuration.IsEnabled("LocalWebServer") == true, configuration.IsEnabled("StagingWebServer") == true);
        }
    }
}
