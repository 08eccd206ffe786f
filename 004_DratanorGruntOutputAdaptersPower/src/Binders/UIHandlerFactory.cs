/*
 * Builds a UIHandler for one window from a large set of services that are injected once. The
 * constructor only checks and stores each dependency, throwing ArgumentNullException on any null.
 * Create adds two per-window pieces, a colour swatch source factory and a colour scheme resolver
 * factory, both bound to the window. It then passes them, together with the stored services, to
 * the UIHandler constructor. Every handler this factory creates shares the same service instances,
 * while each call gets new per-window colour factories.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming;
using Dratanor.Input;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Gizmos;
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.UI.WindowOverlay;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	public sealed class UIHandlerFactory : Dratanor.Grunt.OutputAdapters.PowerPoint.Binders.IUIHandlerFactory
	{
		private readonly ICellToolboxProducer _cellToolboxProducer;

		private readonly IClipboardDataService _clipboardDataService;

		private readonly IConfiguration _configuration;

		/// <summary>
		/// Used twice per Create: as the source of recent colours and as a direct UIHandler
		/// argument.
		/// </summary>
		private readonly IDocumentWindow _documentWindow;

		private readonly IEnvironment _environment;

		private readonly IHighlightPipeline _highlightPipeline;

		private readonly IHotkeyListener _hotkeyListener;

		private readonly IUiOperationIdTransformer _idTransformer;

		/// <summary>
		/// Handed to each UIHandler; its Create takes that UIHandler, a command container and an
		/// overlay interface, and returns the operation-to-handler table.
		/// </summary>
		private readonly Dratanor.Grunt.OutputAdapters.PowerPoint.UI.IUIOperationHandlerConfigurationFactory _iUIOperationHandlerConfigurationFactory;

		private readonly IKeyHandler _keyHandler;

		private readonly IMetricsTracker _metricsTracker;

		private readonly INonBlockingDispatcher _nonBlockingDispatcher;

		private readonly IOverlayWindowFactory _overlayWindowFactory;

		private readonly IPageObjectControlHandlerFactory _pageObjectControlHandlerFactory;

		private readonly IProgressReporter _progressReporter;

		private readonly IProjectBinder _projectBinder;

		/// <summary>
		/// Feeds only the colour scheme resolver; it is not passed to UIHandler.
		/// </summary>
		private readonly IProjectInspection _projectInspection;

		private readonly IProjectPipeline _projectPipeline;

		private readonly ISelectionPipeline _selectionPipeline;

		private readonly ISlideInterfaceModel _slideInterfaceModel;

		private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;

		/// <summary>
		/// The same instance goes to both per-window colour factories.
		/// </summary>
		private readonly IThemeColorVariationGenerator _variationGenerator;

		private readonly IWindowsNativeService _windowsNativeService;

		/// <summary>
		/// All parameters are required. The checks below run in order and throw on the first null,
		/// naming that parameter. Parameter order here differs from UIHandler's constructor, so
		/// adding a dependency means both storing it here and placing it by position in Create.
		/// </summary>
		public UIHandlerFactory(ITopLevelExceptionHandler topLevelExceptionHandler, IKeyHandler keyHandler, IProgressReporter progressReporter, IClipboardDataService clipboardDataService, IThemeColorVariationGenerator variationGenerator, IConfiguration configuration, IEnvironment environment, IUiOperationIdTransformer idTransformer, IMetricsTracker metricsTracker, ICellToolboxProducer cellToolboxProducer, IHotkeyListener hotkeyListener, INonBlockingDispatcher nonBlockingDispatcher, IOverlayWindowFactory overlayWindowFactory, IPageObjectControlHandlerFactory pageObjectControlHandlerFactory, IHighlightPipeline highlightPipeline, ISelectionPipeline selectionPipeline, Dratanor.Grunt.OutputAdapters.PowerPoint.UI.IUIOperationHandlerConfigurationFactory iUIOperationHandlerConfigurationFactory, IWindowsNativeService windowsNativeService, IProjectPipeline projectPipeline, ISlideInterfaceModel slideInterfaceModel, IDocumentWindow documentWindow, IProjectBinder projectBinder, IProjectInspection projectInspection)
		{
			this._topLevelExceptionHandler = topLevelExceptionHandler ?? throw new ArgumentNullException("topLevelExceptionHandler");
			this._keyHandler = keyHandler ?? throw new ArgumentNullException("keyHandler");
			this._progressReporter = progressReporter ?? throw new ArgumentNullException("progressReporter");
			this._clipboardDataService = clipboardDataService ?? throw new ArgumentNullException("clipboardDataService");
			this._variationGenerator = variationGenerator ?? throw new ArgumentNullException("variationGenerator");
			this._configuration = configuration ?? throw new ArgumentNullException("configuration");
			this._environment = environment ?? throw new ArgumentNullException("environment");
			this._idTransformer = idTransformer ?? throw new ArgumentNullException("idTransformer");
			this._metricsTracker = metricsTracker ?? throw new ArgumentNullException("metricsTracker");
			this._cellToolboxProducer = cellToolboxProducer ?? throw new ArgumentNullException("cellToolboxProducer");
			this._hotkeyListener = hotkeyListener ?? throw new ArgumentNullException("hotkeyListener");
			this._nonBlockingDispatcher = nonBlockingDispatcher ?? throw new ArgumentNullException("nonBlockingDispatcher");
			this._overlayWindowFactory = overlayWindowFactory ?? throw new ArgumentNullException("overlayWindowFactory");
			this._pageObjectControlHandlerFactory = pageObjectControlHandlerFactory ?? throw new ArgumentNullException("pageObjectControlHandlerFactory");
			this._highlightPipeline = highlightPipeline ?? throw new ArgumentNullException("highlightPipeline");
			this._selectionPipeline = selectionPipeline ?? throw new ArgumentNullException("selectionPipeline");
			this._iUIOperationHandlerConfigurationFactory = iUIOperationHandlerConfigurationFactory ?? throw new ArgumentNullException("iUIOperationHandlerConfigurationFactory");
			this._windowsNativeService = windowsNativeService ?? throw new ArgumentNullException("windowsNativeService");
			this._projectPipeline = projectPipeline ?? throw new ArgumentNullException("projectPipeline");
			this._slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException("slideInterfaceModel");
			this._documentWindow = documentWindow ?? throw new ArgumentNullException("documentWindow");
			this._projectBinder = projectBinder ?? throw new ArgumentNullException("projectBinder");
			this._projectInspection = projectInspection ?? throw new ArgumentNullException("projectInspection");
		}

		/// <summary>
		/// The window given here is the one both colour factories and the new UIHandler are bound
		/// to.
		/// </summary>
		public IUIHandler Create(Dratanor.Oak.Core.IWindow window)
		{
			// Recent colours come from the window's presentation, so swatches include the recently
			// used colours alongside the theme variations.
			ColorSwatchSourceFactory colorSwatchSource = new ColorSwatchSourceFactory(window, this._configuration, new PowerPointRecentColorCollection(this._documentWindow), this._variationGenerator);
			// Resolves colour schemes for this window from project inspection and the shared
			// variation generator.
			ColorSchemeResolverFactory colorSchemeResolver = new ColorSchemeResolverFactory(window, this._projectInspection, this._variationGenerator);
			// Arguments are positional and must follow UIHandler's constructor. The two per-window
			// factories sit between the clipboard service and the configuration, and the
			// operation-table factory and native service come last.
			return new UIHandler(window, this._documentWindow, this._keyHandler, this._nonBlockingDispatcher, this._progressReporter, this._projectPipeline, this._slideInterfaceModel, this._clipboardDataService, colorSwatchSource, colorSchemeResolver, this._configuration, this._idTransformer, this._environment, this._metricsTracker, this._cellToolboxProducer, this._topLevelExceptionHandler, this._hotkeyListener, this._overlayWindowFactory, this._pageObjectControlHandlerFactory, this._highlightPipeline, this._selectionPipeline, this._iUIOperationHandlerConfigurationFactory, this._windowsNativeService);
		}
	}
}
