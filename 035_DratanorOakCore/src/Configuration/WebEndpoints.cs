/*
 * Holds the four base URLs the client uses and three preset sets of them. It derives login and
 * academy links whose path depends on whether the instance equals the production preset.
 */
namespace Dratanor.Oak.Core.Configuration
{
    public sealed record WebEndpoints(string LegacyApi, string GruntApi, string PublicApi, string ClientPortal)
    {
        private const string c_stagingDomain = "staging-env.example";

        public static WebEndpoints Production { get; } = new("https://legacy-api.vendor.example/", "https://api.product.example/", "https://public-api.product.example/", "https://app.product.example");

        public static WebEndpoints Staging { get; } = new("https://legacy-api.staging-env.example/", "https://public-api.staging-env.example/", "https://public-api.staging-env.example/", "https://clientportal-web.staging-env.example");

        public static WebEndpoints Local { get; } = new("http://legacy-api.local-dev.example/", "https://localhost:7266/", "http://localhost:5210/", "http://localhost:5191");

        /// <summary>
        /// Record equality compares all four values, so a separately built instance with the
        /// production values also gets the production path.
        /// </summary>
        public string Login => ClientPortal + (this == Production ? "/login" : "/connect");

        /// <summary>
        /// A non-null token is URL-escaped. Outside production, the token goes to an SSO path that
        /// returns to the academy.
        /// </summary>
        public string Academy(string? token = null)
        {
            if(this == Production)
                return ClientPortal + "/redirect/academy" + (token == null ? "" : "?token=" + Uri.EscapeDataString(token));
            else
                return ClientPortal + (token == null ? "/academy" : "/auth/sso?returnUrl=%2Facademy&token=" + Uri.EscapeDataString(token));
        }
    }
}
