/*
 * Builds one project's session from injected services and wires the parts in a fixed order. The
 * font-based reference resolver goes into the pipeline's process. The pipeline then feeds the
 * result inspector, the data service repository and the document utility hub. The history
 * processor and the interaction hub are given the session itself. The utility hub starts from the
 * pipeline's current document and is then subscribed to every later result. Dispose releases what
 * the session holds: first the subscription, then the utility hub, then the data service
 * repository.
 */
namespace Dratanor.Oak.Core
{
    using System;
    using System.Collections.Generic;
    using Dratanor.History;
    using Dratanor.Library.Serializable.Storage;
    using Dratanor.Library.Threading;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DataServiceManagement;
    using Dratanor.Oak.Core.DocumentManagers;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Resources;

    /// <summary>
    /// One open project: its pipeline, the lookups over its results, its undo history, its data
    /// services and the windows that show it. The session manager builds it; disposing it ends it.
    /// </summary>
    public sealed class Session : ISession
    {
        /// <summary>
        /// Kept as the concrete type so that Dispose can reach it; the public property exposes only
        /// the interface.
        /// </summary>
        private readonly DataServiceRepository _dataServiceRepository;
        /// <summary>
        /// The handle returned by the pipeline subscription. Disposing it stops results from
        /// reaching ManagerHub.
        /// </summary>
        private readonly IDisposable _managerHubSubscription;

        internal Session(
            Project project,
            ISessionFontRepository fonts,
            IProjectPipelineProcessFactory2 processFactory,
            IResultInspection resultInspection,
            IGlobalUIManager globalUIManager,
            IUIManagerFactory uiManagerFactory,
            IDataImporterManager dataImporterManager,
            IFileService fileService,
            Configuration.IConfiguration configuration,
            IProgressRecorder progressRecorder,
            IEnumerable<IDataServiceFetcher> dataServiceFetchers,
            IO.IClipboardService clipboardService)
        {
            // The project is checked but not stored. It only seeds the pipeline, and the Project
            // property later reads it from the pipeline's latest result.
            if (project == null) throw new ArgumentNullException(nameof(project));
            Fonts = fonts ?? throw new ArgumentNullException(nameof(fonts));

            // The pipeline renders with this session's fonts, so the resolver factory comes first.
            ExternalReferenceResolverFactory = new ExternalReferenceResolverFactory(Fonts);
            Pipeline = new ProjectPipeline(project, processFactory.CreateProcess(ExternalReferenceResolverFactory));
            ResultInspector = new ResultInspector(Pipeline, resultInspection);

            // The history starts empty for every session.
            History = new HistoryStack();
            // This receives the session while it is still being built, so Interaction, ManagerHub
            // and the data services are still unset at this point.
            HistoryCommandProcessor = new HistoryCommandProcessor(this, History);

            _dataServiceRepository = new DataServiceRepository(Pipeline, dataServiceFetchers);
            // Requests go through a wrapper that reports to the progress recorder and draws on the
            // same repository that Dispose releases.
            DataRequestService = new ProgressTrackingDataRequestService(_dataServiceRepository, progressRecorder);

            Interaction = new DocumentInteractionHub(this, globalUIManager, uiManagerFactory);
            // The hub is seeded with the document of the last result available now, before the
            // subscription on the next line. Results pushed after that arrive through Handle.
            ManagerHub = new DocumentUtilityHub(this, Pipeline.LastResult.Document, FunctionalTaskRunner.Instance, dataImporterManager, fileService, configuration, clipboardService);
            // The cast reaches Handle through the IResultHandler interface that ManagerHub
            // implements.
            _managerHubSubscription = Pipeline.Subscribe(((IResultHandler<ProjectResult>)ManagerHub).Handle);
        }

        public IDataRequestService DataRequestService { get; }

        public IDataServiceRepository DataServiceRepository => _dataServiceRepository;

        public IExternalReferenceResolverFactory ExternalReferenceResolverFactory { get; }

        public ISessionFontRepository Fonts { get; }

        public IGlobalUIManager GlobalUIManager => Interaction.GlobalUIManager;

        public HistoryStack History { get; }

        public IHistoryCommandProcessor HistoryCommandProcessor { get; }

        public DocumentInteractionHub Interaction { get; }

        public DocumentUtilityHub ManagerHub { get; }

        public IProjectPipeline Pipeline { get; }

        /// <summary>
        /// The project of the pipeline's latest result, so it follows every change pushed.
        /// </summary>
        public Project Project => Pipeline.LastResult.Project;

        public IResultInspector ResultInspector { get; }

        public IWindowCollection Windows => Interaction.Windows;

        public void Dispose()
        {
            // The subscription is disposed before the hub, so no new result is handed to a hub
            // that is already disposed.
            _managerHubSubscription.Dispose();
            ManagerHub.Dispose();
            _dataServiceRepository.Dispose();
        }
    }
}
