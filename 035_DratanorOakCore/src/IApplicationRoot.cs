using System.Windows.Threading;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Core.Environment;

namespace Dratanor.Oak.Core;

/// <summary>
/// The object graph the container resolves at start: the core services the host reaches.
/// </summary>
public interface IApplicationRoot : IDisposable
{
    IEnvironment Environment { get; }

    IGlobalUIManager GlobalUIManager { get; }

    IApplicationStateManager LicenseManager { get; }

    IOutputAdapter OutputAdapter { get; }

    /// <summary>
    /// Initializes the core, with the dispatcher to use for work on the UI thread.
    /// </summary>
    Task InitializeAsync(Dispatcher dispatcher);
}
