/*
 * Read-only set of boolean switches. Each member is a getter with no setter, so this interface
 * gives no way to change a value. This differs from the runtime settings interface, whose switches
 * are settable and observable.
 */
namespace Dratanor.Oak.Core
{
	public interface IConfiguration
	{
		bool AlwaysNewUIWindows { get; }
	    bool ChartAuxiliaries { get; }
	    bool Charts { get; }
	    bool CheckVersion { get; }
	    bool DebugEnvironment { get; }
	    bool DefaultAllowOverflowForCharts { get; }
	    bool DeleteDimensions { get; }
	    bool DeveloperTab { get; }
	    bool DisableSmartSelectionForNative { get; }
	    bool DynamicText { get; }
	    bool FailOnBindingError { get; }
	    bool ImageModifiers { get; }
	    bool IntegrationTestHost { get; }
	    bool IsDataModifierEnabled { get; }
	    bool IsStaticCustomizationStackEnabledInVisualGrid { get; }
	    bool LocalWebServer { get; }
	    bool LogErrorsToWeb { get; }
	    bool MetricsTracking { get; }
	    bool NativeCopyCutCopyPasteDuplicate { get; }
		bool PageObjectTemplates { get; }
		bool ReadSpreadsheetML { get; }
	    bool SavePageObjectAsTemplate { get; }
	    bool ShowGruntColors { get; }
	    bool ShowLegacyModifiers { get; }
	    bool UnsupportedCharts { get; }
	    bool UpdateAllDataConnections { get; }
	    bool VisualGridSorting { get; }
		bool WaterfallMoveToBase { get; }
	}
}
