/*
 * Runs startup in three ordered stages, each waiting for the one before it. First each dependency
 * preloader loads on a thread-pool thread. Then all preloadables preload concurrently. Finally the
 * output adapter is initialized on the given dispatcher.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Composition.Initialization;
using Dratanor.Library;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Composition
{
    public sealed class PowerPointInitializer :
        ICoreInitializer
    {
        #region Fields

        private readonly IOutputAdapter _outputAdapter;
        private readonly IEnumerable<IDependencyPreloader> _preloaders;
        private readonly IEnumerable<IPreloadable> _preloadables;

        #endregion

        #region Constructors

        public PowerPointInitializer(
            IEnumerable<IDependencyPreloader> preloaders,
            IOutputAdapter outputAdapter,
            IEnumerable<IPreloadable> preloadables)
        {
            this._preloaders = preloaders ?? throw new ArgumentNullException(nameof(preloaders));
            this._outputAdapter = outputAdapter ?? throw new ArgumentNullException(nameof(outputAdapter));
            this._preloadables = preloadables ?? throw new ArgumentNullException(nameof(preloadables));
        }

        #endregion

        #region Methods

        private void PreloadAssemblies()
        {
            foreach (var preloader in this._preloaders)
            {
                preloader.Load();
            }
        }

        public async Task InitializeAsync(Dispatcher dispatcher)
        {
            // Preloaders run one after another on a background thread, so the calling thread is
            // not blocked while they load.
            await Task.Run(PreloadAssemblies);
            // All preloads start at once and are awaited together; none can be cancelled, and a
            // failure in any surfaces when WhenAll completes.
            await Task.WhenAll(this._preloadables.Select((x) => x.Preload(CancellationToken.None)));
            // Adapter initialization is marshalled to the dispatcher's thread and starts only
            // after every preload has finished.
            await dispatcher.InvokeAsync(this._outputAdapter.Initialize);
        }

        #endregion

        #region Properties

        #endregion
    }
}
