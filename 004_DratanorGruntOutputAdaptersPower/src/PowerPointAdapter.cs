/*
 * Ties the host application's presentations to sessions. Once the application raises Started, each
 * open presentation, and each one inserted later, gets a project, a session with its font
 * repository, a project binder and a session binder, registered with the session binder manager.
 * Removing a presentation finds its binder by position, unregisters binder and session, and
 * disposes the binder. While presentation initialization is suspended, new presentations are only
 * recorded as skipped, and their later removal just drops them from that list. Initialize must run
 * before Started fires, since it makes the Started subscription; Dispose stops the operating
 * procedure and shuts the WPF application down.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint;

using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Logging;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI;
using JetBrains.Annotations;
using Dratanor.Events;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Library.Collections;
using Dratanor.Library.Events.EventArguments;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

[UsedImplicitly]
public sealed class PowerPointAdapter : IPowerPointAdapter, ISessionBinderResolver
{
    #region Fields

    private readonly IApplication _application;
    private readonly IProjectBinderFactory _binderFactory;
    private readonly IBinderSuspensionService _binderSuspensionService;
    private readonly IConfiguration _configuration;
    private readonly IGlobalUIManager _globalUIManager;
    private readonly ISessionBinderFactory _sessionBinderFactory;
    private readonly ISessionBinderManager _sessionBinderManager;
    private readonly ISessionFontRepositoryFactory _sessionFontRepositoryFactory;
    private ISessionManager _sessionManager;
    private readonly IPresentationWriteBufferFactory _presentationWriteBufferFactory;
    private readonly IProjectInitializer _projectInitializer;
    /// <summary>
    /// Guards Dispose against repeated calls.
    /// </summary>
    private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean();
    private EventListener _listener;
    private readonly IOperatingProcedure _operatingProcedure;

    /// <summary>
    /// Presentations that arrived while initialization was suspended; they have no binder, so
    /// removal checks this list before searching binders.
    /// </summary>
    private ImmutableArray<IPresentation> _skippedPresentations = ImmutableArray<IPresentation>.Empty;
    private Oak.UI.IWpfApplication _wpfApplication;
    private Oak.UI.IWpfApplicationFactory _wpfApplicationFactory;

    #endregion

    public PowerPointAdapter([NotNull] IApplication application, IRibbon ribbon, ISessionBinderFactory sessionBinderFactory,
        ISessionManager sessionManager, ISessionBinderManager sessionBinderManager, IConfiguration configuration,
        IGlobalUIManager globalUIManager, IOperatingProcedure startupProcedure, IProjectBinderFactory binderFactory,
        IProjectInitializer projectInitializer, Oak.UI.IWpfApplicationFactory wpfApplicationFactory,
        ISessionFontRepositoryFactory sessionFontRepositoryFactory, IBinderSuspensionService binderSuspensionService,
        IBuildableThreadContextGateway buildableThreadContextGateway, IPresentationWriteBufferFactory presentationWriteBufferFactory)
    {
        _application = application;
        _sessionBinderFactory = sessionBinderFactory;
        _sessionManager = sessionManager;
        _sessionBinderManager = sessionBinderManager;
        _globalUIManager = globalUIManager;
        _configuration = configuration;
        _operatingProcedure = startupProcedure;
        _binderFactory = binderFactory;
        _projectInitializer = projectInitializer;
        _wpfApplicationFactory = wpfApplicationFactory;
        _sessionFontRepositoryFactory = sessionFontRepositoryFactory;
        _binderSuspensionService = binderSuspensionService;
        BuildableThreadContextGateway = buildableThreadContextGateway;
        _presentationWriteBufferFactory = presentationWriteBufferFactory;

        this.Ribbon = ribbon;
    }

    #region Public members

    public IApplication Application => _application;
    public IBuildableThreadContextGateway BuildableThreadContextGateway { get; }
    public IRibbon Ribbon { get; }

    #region IDisposable Members

    public void Dispose()
    {
        // When CompareExchangeTo reports true, a previous call already ran, and this one returns
        // without stopping anything again.
        if (_isDisposed.CompareExchangeTo(true))
        {
            return;
        }

        _operatingProcedure.Stop();
        _wpfApplication?.Shutdown();
    }

    #endregion

    public void Initialize()
    {
        // The WPF application exists before Started is subscribed; the Started handler is where
        // sessions and the global UI are built.
        _wpfApplication = _wpfApplicationFactory.Create();

        _listener.SubscribeWeak<IApplication, EventArgs>(_application.Started, this.ApplicationOnStarted);
    }

    #endregion

    #region Non public members

    private void ApplicationOnPresentationInserted(IPresentationCollection sender, DataEventArgs<IPresentation> args)
    {
        // A null Value throws instead of creating a session for nothing.
        IPresentation presentation = args.Value ?? throw new InvalidOperationException("Excpected a presentation as part of the arguments: Value");
        this.OnNewPresentation(presentation);
    }

    private void ApplicationOnPresentationRemoved(IPresentationCollection sender, DataEventArgs<IPresentation> args)
    {
        IPresentation presentation = args.Value ?? throw new ArgumentNullException(nameof(args.Value));

        // Skipped presentations never got a binder, so they are only removed from the list.
        if (_skippedPresentations.Contains(presentation))
        {
            _skippedPresentations = _skippedPresentations.Remove(presentation);
            return;
        }

        // Linear search comparing each binder's presentation with Equals; the index then selects
        // the binder from the manager.
        Int32 presentationIndex = this.IndexOf(presentation);

        if (presentationIndex == -1)
        {
            Logger.Log("Presentation not found", $"Could not locate the presentation [{presentation}]");
            return;
        }

        // The binder is read before removal and its Session is unregistered too; the binder is
        // disposed only after both are removed.
        ISessionBinder binder = _sessionBinderManager[presentationIndex];
        _sessionBinderManager.Remove(binder);
        _sessionManager.Remove(binder.Session);

        binder.Dispose();
    }

    private void ApplicationOnStarted(IApplication sender, EventArgs args)
    {
        if (_application.Presentations == null)
        {
            throw new InvalidOperationException("Cannot start without presentations");
        }

        // Unsubscribed first so the start-up work runs once even if Started is raised again.
        _listener.Unsubscribe<IApplication, EventArgs>(_application.Started, this.ApplicationOnStarted);

        // Open presentations are bound before Inserted and Removed are subscribed, so none is
        // handled twice.
        foreach (IPresentation presentation in _application.Presentations)
        {
            this.OnNewPresentation(presentation);
        }

        _listener.SubscribeWeak<IPresentationCollection, DataEventArgs<IPresentation>>(_application.Presentations.Inserted, this.ApplicationOnPresentationInserted);
        _listener.SubscribeWeak<IPresentationCollection, DataEventArgs<IPresentation>>(_application.Presentations.Removed, this.ApplicationOnPresentationRemoved);

        // Global UI and the operating procedure start only after the open presentations are
        // processed; the procedure receives this adapter.
        _globalUIManager.Initialize();
        _operatingProcedure.Start(this);
    }

    private Int32 IndexOf(IPresentation presentation)
    {
        for (Int32 i = 0; i < _sessionBinderManager.Count; i++)
        {
            if (_sessionBinderManager[i].ProjectBinder.Presentation.Equals(presentation))
            {
                return i;
            }
        }
        return -1;
    }

    private void OnNewPresentation(IPresentation presentation)
    {
        if (_binderSuspensionService.PresentationInitializationIsSuspended)
        {
            _skippedPresentations = _skippedPresentations.Add(presentation);
            return;
        }

        // This project only seeds the session; after the binder is created its Project replaces
        // the local, so the auto-fetch below reads the binder's project.
        Project project = _projectInitializer.Initialize(presentation);

        ISession session = _sessionManager.CreateSession(project, _sessionFontRepositoryFactory.Create(presentation));

        IProjectBinder binder = _binderFactory.CreateProjectBinder(session.Pipeline, presentation);
        project = binder.Project;

        SessionBinder sessionBinder = _sessionBinderFactory.Create(session, binder);

        _sessionBinderManager.Add(sessionBinder);

        // Both flags must be on and the presentation must have at least one window; a presentation
        // with zero windows is bound but fetches nothing.
        if (_configuration.IsEnabled("AutoFetch") && _configuration.IsEnabled("AutoFetchOnStartup") && presentation.Windows.Count > 0)
        {
            ImmutableArray<Data.DataServices.DataServiceKey> dataServiceKeys = project.DataServices.Select(x => x.Key).ToImmutableArray();
            // Requests every data service key of the project at once, with no way to cancel.
            session.DataRequestService.Fetch(dataServiceKeys, CancellationToken.None);
        }
    }

    /// <inheritdoc />
    public bool TryGetSessionBinder(IPresentation presentation, out ISessionBinder sessionBinder)
    {
        // Matches with ==, which on these interface-typed operands compares references, whereas
        // IndexOf uses Equals; returns false and null when no session binder holds the
        // presentation.
        sessionBinder = _sessionBinderManager.Sessions.FirstOrDefault(x => x.ProjectBinder.Presentation == presentation);
        return sessionBinder != null;
    }

    #endregion
}
