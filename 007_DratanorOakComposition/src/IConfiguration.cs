/*
 * Exposes a fixed set of boolean switches as get-only properties; implementers decide how each
 * value is set, and consumers can only read them.
 */
using System.Collections.Immutable;
using Dratanor.Library;

namespace Dratanor.Oak.Composition
{
    public interface IConfiguration
    {
        /// <summary>
        /// No setter is declared, so a flag cannot be changed through this interface, only through
        /// the implementing type.
        /// </summary>
        bool Charts { get; }
        bool CheckVersion { get; }
        bool DebugEnvironment { get; }
        bool Developer { get; }
        bool DeveloperLicenseManager { get; }
        bool DynamicText { get; }
        bool ImprovedInsertion { get; }
        bool IntegrationTestHost { get; } 
        bool LocalWebServer { get; }
        bool LogErrorsToWeb { get; }
        bool MetricsTracking { get; }
        bool NewExport { get; }
        bool ReadSpreadsheetML { get; }
        bool ShowLegacyModifiers { get; }
    }
}
