/*
 * Supplies the integration-test switch set by delegating to a private ReleaseConfiguration for
 * every switch except five fixed values. Version checks, metrics and the local web server are off,
 * and the debug environment and integration-test host are on. Unlike DebugConfiguration, it keeps
 * the release values for the developer tab, failing on binding errors and web error logging, so
 * web error logging stays on here. Members are explicit interface implementations, reachable only
 * through IConfiguration.
 */
namespace Dratanor.Oak.Composition.Configurations
{
    // Inside the namespace, so that IConfiguration is the core's switch set and not Composition's.
    using Dratanor.Oak.Core;

    public sealed class IntegrationtestConfiguration : IConfiguration
    {
        /// <summary>
        /// Built once in the constructor. Delegated members read it on every access rather than
        /// copying its values.
        /// </summary>
        private readonly IConfiguration _release;

        public IntegrationtestConfiguration()
        {
            _release = new ReleaseConfiguration();
        }

        bool IConfiguration.AlwaysNewUIWindows => _release.AlwaysNewUIWindows;

        bool IConfiguration.ChartAuxiliaries => _release.ChartAuxiliaries;

        bool IConfiguration.Charts => _release.Charts;

        bool IConfiguration.CheckVersion => false;

        bool IConfiguration.DebugEnvironment => true;

        bool IConfiguration.DefaultAllowOverflowForCharts => _release.DefaultAllowOverflowForCharts;

        bool IConfiguration.DeleteDimensions => _release.DeleteDimensions;

        bool IConfiguration.DeveloperTab => _release.DeveloperTab;

        bool IConfiguration.DisableSmartSelectionForNative => _release.DisableSmartSelectionForNative;

        bool IConfiguration.DynamicText => _release.DynamicText;

        bool IConfiguration.FailOnBindingError => _release.FailOnBindingError;

        bool IConfiguration.ImageModifiers => _release.ImageModifiers;

        /// <summary>
        /// The only one of the three fixed sets that returns true for this switch.
        /// </summary>
        bool IConfiguration.IntegrationTestHost => true;

        bool IConfiguration.IsDataModifierEnabled => _release.IsDataModifierEnabled;

        bool IConfiguration.IsStaticCustomizationStackEnabledInVisualGrid => _release.IsStaticCustomizationStackEnabledInVisualGrid;

        /// <summary>
        /// Fixed to false, which matches release, and written out so it does not follow a change to
        /// the release value.
        /// </summary>
        bool IConfiguration.LocalWebServer => false;

        bool IConfiguration.LogErrorsToWeb => _release.LogErrorsToWeb;

        bool IConfiguration.MetricsTracking => false;

        bool IConfiguration.NativeCopyCutCopyPasteDuplicate => _release.NativeCopyCutCopyPasteDuplicate;

        bool IConfiguration.PageObjectTemplates => _release.PageObjectTemplates;

        bool IConfiguration.ReadSpreadsheetML => _release.ReadSpreadsheetML;

        bool IConfiguration.SavePageObjectAsTemplate => _release.SavePageObjectAsTemplate;

        bool IConfiguration.ShowGruntColors => _release.ShowGruntColors;

        bool IConfiguration.ShowLegacyModifiers => _release.ShowLegacyModifiers;

        bool IConfiguration.UnsupportedCharts => _release.UnsupportedCharts;

        bool IConfiguration.UpdateAllDataConnections => _release.UpdateAllDataConnections;

        bool IConfiguration.VisualGridSorting => _release.VisualGridSorting;

        bool IConfiguration.WaterfallMoveToBase => _release.WaterfallMoveToBase;
    }
}
