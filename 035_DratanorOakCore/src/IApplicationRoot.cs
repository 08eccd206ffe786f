using System.Windows.Threading;
using Dratanor.Analytics;
using Dratanor.Input;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Core.Environment;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core;

/// <summary>
/// The object graph the container resolves at start: the core services the host reaches.
/// </summary>
public interface IApplicationRoot : IDisposable
{
    IEnvironment Environment { get; }

    IGlobalUIManager GlobalUIManager { get; }

    IHotkeyListener HotkeyListener { get; }

    IApplicationStateManager LicenseManager { get; }

    IMetricsTracker MetricsTracker { get; }

    IOutputAdapter OutputAdapter { get; }

    ISerializationService SerializationService { get; }

    ISessionManager Sessions { get; }

    ITopLevelExceptionHandler TopLevelExceptionHandler { get; }

    /// <summary>
    /// Initializes the core, with the dispatcher to use for work on the UI thread.
    /// </summary>
    Task InitializeAsync(Dispatcher dispatcher);
}
