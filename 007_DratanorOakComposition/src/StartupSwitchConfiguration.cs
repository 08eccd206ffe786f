using System;
using System.Runtime.CompilerServices;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Oak.Composition
{
    /// <summary>
    /// The composition's switch set over the startup configuration the registrators read: each switch is on when the
    /// startup configuration enables the key of its name (as the registrators ask it for "Charts", "CheckVersion" and
    /// the like).
    /// </summary>
    public sealed class StartupSwitchConfiguration : IConfiguration
    {
        private readonly IStartupConfiguration _configuration;

        public StartupSwitchConfiguration(IStartupConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public bool Charts => IsEnabled();
        public bool CheckVersion => IsEnabled();
        public bool DebugEnvironment => IsEnabled();
        public bool Developer => IsEnabled();
        public bool DeveloperLicenseManager => IsEnabled();
        public bool DynamicText => IsEnabled();
        public bool ImprovedInsertion => IsEnabled();
        public bool IntegrationTestHost => IsEnabled();
        public bool LocalWebServer => IsEnabled();
        public bool LogErrorsToWeb => IsEnabled();
        public bool MetricsTracking => IsEnabled();
        public bool NewExport => IsEnabled();
        public bool ReadSpreadsheetML => IsEnabled();
        public bool ShowLegacyModifiers => IsEnabled();

        private bool IsEnabled([CallerMemberName] string key = null) => _configuration.IsEnabled(key);
    }
}
