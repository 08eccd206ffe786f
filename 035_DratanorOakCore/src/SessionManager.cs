/*
 * Holds the services that every session shares, checks each one for null once, and builds every
 * Session from them plus the project and font repository a caller supplies. Live sessions sit in
 * an immutable list that is replaced on each add or remove. An enumeration already running
 * therefore continues over the list as it was. Remove both drops a session and disposes it, so the
 * manager ends every session it tracks. A session that is not in the list is ignored.
 */
namespace Dratanor.Oak.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using Dratanor.Library.Serializable.Storage;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DataServiceManagement;
    using Dratanor.Oak.Core.DocumentManagers;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Resources;

    /// <summary>
    /// Builds a session for each project the host opens and keeps the live ones.
    /// </summary>
    public sealed class SessionManager : ISessionManager
    {
        private readonly Configuration.IConfiguration _configuration;
        private readonly IDataImporterManager _dataImporterManager;
        private readonly IO.IClipboardService _clipboardService;
        private readonly IEnumerable<IDataServiceFetcher> _dataServiceFetchers;
        private readonly IFileService _fileService;
        private readonly IGlobalUIManager _globalUIManager;
        private readonly IProjectPipelineProcessFactory2 _processFactory;
        private readonly IProgressRecorder _progressRecorder;
        private readonly IResultInspection _resultInspection;
        private readonly IUIManagerFactory _uiManagerFactory;
        /// <summary>
        /// Never changed in place: each add or remove assigns a new list to this field.
        /// </summary>
        private ImmutableList<ISession> _sessions = ImmutableList<ISession>.Empty;

        public SessionManager(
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
            _processFactory = processFactory ?? throw new ArgumentNullException(nameof(processFactory));
            _resultInspection = resultInspection ?? throw new ArgumentNullException(nameof(resultInspection));
            _globalUIManager = globalUIManager ?? throw new ArgumentNullException(nameof(globalUIManager));
            _uiManagerFactory = uiManagerFactory ?? throw new ArgumentNullException(nameof(uiManagerFactory));
            _dataImporterManager = dataImporterManager ?? throw new ArgumentNullException(nameof(dataImporterManager));
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
            _dataServiceFetchers = dataServiceFetchers ?? throw new ArgumentNullException(nameof(dataServiceFetchers));
            _clipboardService = clipboardService ?? throw new ArgumentNullException(nameof(clipboardService));
        }

        /// <summary>
        /// The project and the font repository are not checked here. Session's constructor throws
        /// if either is null, and it does so before the session is added.
        /// </summary>
        public ISession CreateSession(Project project, ISessionFontRepository sessionFontRepository)
        {
            var session = new Session(project, sessionFontRepository, _processFactory, _resultInspection, _globalUIManager,
                _uiManagerFactory, _dataImporterManager, _fileService, _configuration, _progressRecorder, _dataServiceFetchers, _clipboardService);
            // The session is added only after construction succeeds, so a failing constructor
            // leaves the list unchanged.
            _sessions = _sessions.Add(session);
            return session;
        }

        public IEnumerator<ISession> GetEnumerator()
        {
            // Enumerates the list that is current at the time of the call. Sessions added or
            // removed later do not appear in it.
            return _sessions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Takes the session out of the set and ends it; a session not in the set is left alone.
        /// </summary>
        public void Remove(ISession session)
        {
            // Session does not override Equals, so a session is found by reference.
            if (!_sessions.Contains(session))
            {
                // Returning early keeps a session that was already removed, or one this manager
                // never added, from being disposed here.
                return;
            }

            _sessions = _sessions.Remove(session);
            // The session is disposed after it has left the list, so enumerations started after
            // this no longer see it.
            session.Dispose();
        }
    }
}
