/*
 * Serves as the top-level object of the composed app: it receives the app's services through its
 * constructor and exposes most of them as read-only properties. Construction also hands the log to
 * the static Logger, InitializeAsync delegates start-up work to the core initializer on a given
 * dispatcher, and Dispose releases only the output adapter.
 */
using Dratanor.Analytics;
using Dratanor.Input;
using Dratanor.Logging;
using Dratanor.Oak.Composition.Initialization;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Environment;
using Dratanor.Office.Augmentation;
using Dratanor.Serialization;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Dratanor.Oak.Composition
{
    public class ApplicationRoot : IApplicationRoot, IDisposable
    {
        private readonly ICoreInitializer _coreInitializer;
        private readonly HotkeyCommandListener _hotkeyManager;
        private readonly ISessionManager _sessions;

        public ApplicationRoot(
            ICoreInitializer coreInitializer,
            IOutputAdapter outputAdapter,
            ILog log,
            IHotkeyListener hotkeyListener,
            ISerializationService serializationService,
            IApplicationStateManager licenseManager,
            ITopLevelExceptionHandler topLevelExceptionHandler,
            ISessionManager sessionManager,
            IMetricsTracker metricsTracker,
            IEnvironment environment,
            IGlobalUIManager globalUIManager,
            HotkeyCommandListener hotkeyManager)
        {
            this._coreInitializer = coreInitializer;

            this.OutputAdapter = outputAdapter;
            this.HotkeyListener = hotkeyListener;
            this.LicenseManager = licenseManager;
            this.TopLevelExceptionHandler = topLevelExceptionHandler;
            this.SerializationService = serializationService;
            this._sessions = sessionManager;
            this.MetricsTracker = metricsTracker;
            this.Environment = environment;
            this.GlobalUIManager = globalUIManager;
            this._hotkeyManager = hotkeyManager;
            // The static Logger is set up during construction, so logging is ready as soon as this
            // root is created, before InitializeAsync runs.
            Logger.Initialize(log);
        }

        public IEnvironment Environment { get; }

        public IGlobalUIManager GlobalUIManager { get; }

        public IHotkeyListener HotkeyListener { get; }

        public IApplicationStateManager LicenseManager { get; }

        public IMetricsTracker MetricsTracker { get; }

        public IOutputAdapter OutputAdapter { get; }

        public ISerializationService SerializationService { get; }

        public ISessionManager Sessions => _sessions;

        public ITopLevelExceptionHandler TopLevelExceptionHandler { get; }

        /// <summary>
        /// The other services are not disposed here; the generic bootstrap's Dispose calls this and
        /// then releases the container that owns them.
        /// </summary>
        public void Dispose()
        {
            this.OutputAdapter.Dispose();
        }

        /// <summary>
        /// The caller's WPF dispatcher is passed through unchanged, and any exception from the
        /// initializer reaches the caller.
        /// </summary>
        public async Task InitializeAsync(Dispatcher dispatcher)
        {
            await _coreInitializer.InitializeAsync(dispatcher);
        }
    }
}
