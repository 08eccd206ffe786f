/*
 * Builds one PageObjectControlHandler per page object control of a window. It combines the
 * window-level services captured at construction with the per-control key, scale service, brush
 * selector and cell toolbox producer passed to Create. Every handler it makes shares the same
 * selection and highlight pipelines and result inspector. A deselection in any one handler
 * therefore clears the highlight seen by all of them. SetFocusDetectorService may be called at any
 * time and only stores the service.
 */
using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Oak.UI.Services;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// Makes the handler of each page object control of one window. The window's command container
    /// and UI handler are taken from the window's scope when a handler is made, as they are built
    /// after the overlay that holds this factory.
    /// </summary>
    public sealed class PageObjectControlHandlerFactory : IPageObjectControlHandlerFactory
    {
        private readonly IChartObjectContextMenuItemsFactory _chartObjectContextMenuItemsFactory;
        private readonly IColorSchemeResolverFactory _colorSchemeResolverFactory;
        private readonly IColorSwatchSourceFactory _colorSwatchSourceFactory;
        private readonly IConfiguration _configuration;
        private readonly IFontRepository _fontRepository;
        private readonly IGanttObjectContextMenuItemsFactory _ganttObjectContextMenuItemsFactory;
        private readonly IHighlightPipeline _highlightPipeline;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IResultInspector _resultInspector;
        /// <summary>
        /// It is consulted on every Create call, so each handler receives whatever instance the
        /// scope returns at that moment.
        /// </summary>
        private readonly IScopedDependencyFactory _scopedDependencyFactory;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly ITableObjectContextMenuItemsFactory _tableObjectContextMenuItemsFactory;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly IWindow _window;
        // Kept for the handlers; none of them reads focus changes yet.
        private IFocusDetectorService _focusDetectorService;

        public PageObjectControlHandlerFactory(IWindow window, IProjectPipeline projectPipeline, IResultInspector resultInspector,
            ISelectionPipeline selectionPipeline, IHighlightPipeline highlightPipeline,
            IChartObjectContextMenuItemsFactory chartObjectContextMenuItemsFactory,
            IGanttObjectContextMenuItemsFactory ganttObjectContextMenuItemsFactory,
            ITableObjectContextMenuItemsFactory tableObjectContextMenuItemsFactory,
            IColorSwatchSourceFactory colorSwatchSourceFactory, IColorSchemeResolverFactory colorSchemeResolverFactory,
            IViewModelFactory viewModelFactory, IScopedDependencyFactory scopedDependencyFactory, IFontRepository fontRepository, IConfiguration configuration)
        {
            // Every constructor dependency is checked here, so the window-level services later
            // given to handlers are never null. Of the values passed to Create, the handler itself
            // rejects only a null cell toolbox producer.
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _highlightPipeline = highlightPipeline ?? throw new ArgumentNullException(nameof(highlightPipeline));
            _chartObjectContextMenuItemsFactory = chartObjectContextMenuItemsFactory ?? throw new ArgumentNullException(nameof(chartObjectContextMenuItemsFactory));
            _ganttObjectContextMenuItemsFactory = ganttObjectContextMenuItemsFactory ?? throw new ArgumentNullException(nameof(ganttObjectContextMenuItemsFactory));
            _tableObjectContextMenuItemsFactory = tableObjectContextMenuItemsFactory ?? throw new ArgumentNullException(nameof(tableObjectContextMenuItemsFactory));
            _colorSwatchSourceFactory = colorSwatchSourceFactory ?? throw new ArgumentNullException(nameof(colorSwatchSourceFactory));
            _colorSchemeResolverFactory = colorSchemeResolverFactory ?? throw new ArgumentNullException(nameof(colorSchemeResolverFactory));
            _viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
            _scopedDependencyFactory = scopedDependencyFactory ?? throw new ArgumentNullException(nameof(scopedDependencyFactory));
            _fontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public IPageObjectControlHandler Create(PageObjectKey pageObjectKey, IScaleService scaleService, LockableVisualStateService visualStateService,
            BrushSelector highlightBrushSelector, ICellToolboxProducer cellToolboxProducer)
        {
            // Each call yields a new handler. The handler's constructor throws if the scope
            // returns a null command container or UI handler.
            return new PageObjectControlHandler(pageObjectKey, _window, _projectPipeline, _resultInspector, _selectionPipeline, _highlightPipeline,
                _scopedDependencyFactory.GetInstance<IStatefulCommandHandlerContainer>(), _scopedDependencyFactory.GetInstance<IUIHandler>(),
                _chartObjectContextMenuItemsFactory, _ganttObjectContextMenuItemsFactory, _tableObjectContextMenuItemsFactory,
                _colorSwatchSourceFactory, _colorSchemeResolverFactory, _viewModelFactory, cellToolboxProducer, _fontRepository, _configuration,
                scaleService, highlightBrushSelector);
        }

        public void SetFocusDetectorService(IFocusDetectorService focusDetectorService)
        {
            // A null service throws ArgumentNullException, and a later call replaces the stored
            // service.
            _focusDetectorService = focusDetectorService ?? throw new ArgumentNullException(nameof(focusDetectorService));
        }
    }
}
