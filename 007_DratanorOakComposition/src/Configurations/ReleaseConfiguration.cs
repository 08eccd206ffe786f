/*
 * Defines the release switch set as constant values with no state. It serves as the base that
 * DebugConfiguration and IntegrationtestConfiguration each instantiate and delegate to for every
 * switch they do not fix themselves.
 */
namespace Dratanor.Oak.Composition.Configurations
{
    // Inside the namespace, so that IConfiguration is the core's switch set and not Composition's.
    using Dratanor.Oak.Core;

    /// <summary>
    /// Changing a value here also changes it in both other sets wherever they delegate rather than
    /// return a literal.
    /// </summary>
    public sealed class ReleaseConfiguration : IConfiguration
    {
        bool IConfiguration.AlwaysNewUIWindows => false;

        bool IConfiguration.ChartAuxiliaries => true;

        bool IConfiguration.Charts => true;

        /// <summary>
        /// Both other sets replace this with false, as they do MetricsTracking below.
        /// </summary>
        bool IConfiguration.CheckVersion => true;

        /// <summary>
        /// Both other sets return true for this instead.
        /// </summary>
        bool IConfiguration.DebugEnvironment => false;

        bool IConfiguration.DefaultAllowOverflowForCharts => true;

        bool IConfiguration.DeleteDimensions => true;

        bool IConfiguration.DeveloperTab => false;

        bool IConfiguration.DisableSmartSelectionForNative => false;

        bool IConfiguration.DynamicText => false;

        bool IConfiguration.FailOnBindingError => false;

        bool IConfiguration.ImageModifiers => true;

        bool IConfiguration.IntegrationTestHost => false;

        bool IConfiguration.IsDataModifierEnabled => false;

        bool IConfiguration.IsStaticCustomizationStackEnabledInVisualGrid => true;

        bool IConfiguration.LocalWebServer => false;

        /// <summary>
        /// DebugConfiguration turns this off, while IntegrationtestConfiguration keeps it.
        /// </summary>
        bool IConfiguration.LogErrorsToWeb => true;

        bool IConfiguration.MetricsTracking => true;

        bool IConfiguration.NativeCopyCutCopyPasteDuplicate => false;

        bool IConfiguration.PageObjectTemplates => true;

        bool IConfiguration.ReadSpreadsheetML => true;

        bool IConfiguration.SavePageObjectAsTemplate => true;

        bool IConfiguration.ShowGruntColors => false;

        bool IConfiguration.ShowLegacyModifiers => false;

        bool IConfiguration.UnsupportedCharts => false;

        bool IConfiguration.UpdateAllDataConnections => true;

        bool IConfiguration.VisualGridSorting => true;

        bool IConfiguration.WaterfallMoveToBase => true;
    }
}
