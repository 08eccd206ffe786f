/*
 * Supplies the debug switch set. Any value not written out here is read on each access from a
 * private ReleaseConfiguration. A few values are fixed instead: version checks, web error logging
 * and metrics are turned off, and the debug environment, the developer tab and failing on binding
 * errors are turned on. Every member is an explicit interface implementation, so callers reach
 * them only through IConfiguration.
 */
namespace Dratanor.Oak.Composition.Configurations
{
    // Inside the namespace, so that IConfiguration is the core's switch set and not Composition's.
    using Dratanor.Oak.Core;

    public sealed class DebugConfiguration : IConfiguration
    {
        /// <summary>
        /// Created once in the constructor and never replaced. Each delegated member reads it anew,
        /// so this class follows any change to the release values.
        /// </summary>
        private readonly IConfiguration _release;

        public DebugConfiguration()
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

        bool IConfiguration.DeveloperTab => true;

        bool IConfiguration.DisableSmartSelectionForNative => _release.DisableSmartSelectionForNative;

        bool IConfiguration.DynamicText => _release.DynamicText;

        bool IConfiguration.FailOnBindingError => true;

        bool IConfiguration.ImageModifiers => _release.ImageModifiers;

        /// <summary>
        /// Written out although release also returns false, so this value stays false even if the
        /// release value changes.
        /// </summary>
        bool IConfiguration.IntegrationTestHost => false;

        bool IConfiguration.IsDataModifierEnabled => _release.IsDataModifierEnabled;

        bool IConfiguration.IsStaticCustomizationStackEnabledInVisualGrid => _release.IsStaticCustomizationStackEnabledInVisualGrid;

        bool IConfiguration.LocalWebServer => _release.LocalWebServer;

        /// <summary>
        /// Fixed to false here, whereas IntegrationtestConfiguration keeps the release value for
        /// this switch.
        /// </summary>
        bool IConfiguration.LogErrorsToWeb => false;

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
