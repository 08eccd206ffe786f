/*
 * Decides, for one page object control, which gizmos, context menu and press handler apply. It
 * asks the result inspector which kind of result sits under the key at the moment of each call.
 * The kind is never cached, so a key whose result changes kind gets a different menu or handler on
 * the next request without a new handler being made. Build returns an overlay canvas with the
 * gizmo tree inside it. CreateSelectionHandler makes a fresh handler per press, and
 * HandleDeselection clears the highlight pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Elements.Results;
using Dratanor.Input;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.Gizmos.Builders;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Oak.UI.Services;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// The handler of one page object control: its gizmos, its context menu and the selection handler of each press, each by the kind of page
    /// object the current result holds under its key. Keys and text pass on to the host.
    /// </summary>
    internal sealed class PageObjectControlHandler : IPageObjectControlHandler
    {
        private readonly ICellToolboxProducer _cellToolboxProducer;
        private readonly IChartObjectContextMenuItemsFactory _chartObjectContextMenuItemsFactory;
        private readonly IColorSchemeResolverFactory _colorSchemeResolverFactory;
        private readonly IColorSwatchSourceFactory _colorSwatchSourceFactory;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IConfiguration _configuration;
        private readonly IFontRepository _fontRepository;
        private readonly IGanttObjectContextMenuItemsFactory _ganttObjectContextMenuItemsFactory;
        private readonly BrushSelector _highlightBrushSelector;
        private readonly IHighlightPipeline _highlightPipeline;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IResultInspector _resultInspector;
        private readonly IScaleService _scaleService;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly ITableObjectContextMenuItemsFactory _tableObjectContextMenuItemsFactory;
        private readonly IUIHandler _uiHandler;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly IWindow _window;

        public PageObjectControlHandler(PageObjectKey pageObjectKey, IWindow window, IProjectPipeline projectPipeline, IResultInspector resultInspector,
            ISelectionPipeline selectionPipeline, IHighlightPipeline highlightPipeline, IStatefulCommandHandlerContainer commands, IUIHandler uiHandler,
            IChartObjectContextMenuItemsFactory chartObjectContextMenuItemsFactory, IGanttObjectContextMenuItemsFactory ganttObjectContextMenuItemsFactory,
            ITableObjectContextMenuItemsFactory tableObjectContextMenuItemsFactory, IColorSwatchSourceFactory colorSwatchSourceFactory,
            IColorSchemeResolverFactory colorSchemeResolverFactory, IViewModelFactory viewModelFactory,
            ICellToolboxProducer cellToolboxProducer, IFontRepository fontRepository, IConfiguration configuration,
            IScaleService scaleService, BrushSelector highlightBrushSelector)
        {
            _pageObjectKey = pageObjectKey;
            _window = window;
            _projectPipeline = projectPipeline;
            _resultInspector = resultInspector;
            _selectionPipeline = selectionPipeline;
            _highlightPipeline = highlightPipeline;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
            _chartObjectContextMenuItemsFactory = chartObjectContextMenuItemsFactory;
            _ganttObjectContextMenuItemsFactory = ganttObjectContextMenuItemsFactory;
            _tableObjectContextMenuItemsFactory = tableObjectContextMenuItemsFactory;
            _colorSwatchSourceFactory = colorSwatchSourceFactory;
            _colorSchemeResolverFactory = colorSchemeResolverFactory;
            _viewModelFactory = viewModelFactory;
            _cellToolboxProducer = cellToolboxProducer ?? throw new ArgumentNullException(nameof(cellToolboxProducer));
            _fontRepository = fontRepository;
            _configuration = configuration;
            _scaleService = scaleService;
            _highlightBrushSelector = highlightBrushSelector;
        }

        /// <summary>
        /// Presses select the page object directly where its kind has a selection handler.
        /// </summary>
        public bool SupportDirectSelection => IsGantt || IsChart;

        /// <summary>
        /// Both kind checks run a result lookup on every read, so asking for a Gantt object's menu
        /// or handler performs a chart lookup and then a Gantt lookup.
        /// </summary>
        private bool IsChart => _resultInspector.FindPageObjectResult<ChartObjectResult>(_pageObjectKey) != null;

        private bool IsGantt => _resultInspector.FindPageObjectResult<GanttObjectResult>(_pageObjectKey) != null;

        public IEnumerable<IContextMenuItem> GetContextMenuItems()
        {
            // The first matching kind wins, tested in the order chart, then Gantt, then table.
            if (IsChart)
                return _chartObjectContextMenuItemsFactory.GetChartObjectContextMenuItems(_pageObjectKey, _commands);

            if (IsGantt)
                return _ganttObjectContextMenuItemsFactory.GetGanttObjectContextMenuItems(_pageObjectKey, _commands);

            if (_resultInspector.FindPageObjectResult<TableObjectResult>(_pageObjectKey) != null)
                return _tableObjectContextMenuItemsFactory.GetTableObjectMenuItems(_pageObjectKey, _commands, _resultInspector);

            // Any other kind, or no result under the key, yields an empty sequence rather than
            // null.
            return Enumerable.Empty<IContextMenuItem>();
        }

        /// <summary>
        /// The page object's gizmos over the whole of it, on a ground that takes the presses; the
        /// render result's bounds are the page object's on the page.
        /// </summary>
        public UIElement Build(RenderResult renderResult)
        {
            var overlay = new Canvas
            {
                Width = renderResult.RenderBounds.Width,
                Height = renderResult.RenderBounds.Height,
                Background = GizmoBrushes.AlmostTransparentBrush
            };
            // The builders are handed to GizmoRootBuilder in the order chart, legend, shape. All
            // of them share this key and the same scale service and pipelines.
            var gizmos = new GizmoRootBuilder(new IGizmoBuilder[]
            {
                new ChartBuilder(_pageObjectKey, _scaleService, _highlightPipeline),
                new LegendBuilder(_pageObjectKey, _scaleService, _highlightPipeline),
                new ShapeBuilder(_pageObjectKey, _scaleService, _selectionPipeline, _highlightPipeline, _highlightBrushSelector),
            }).Build(renderResult);
            // The build result is optional. When it holds no gizmo, the overlay is still returned,
            // empty but still taking presses.
            if (gizmos.HasValue)
                overlay.Children.Add(gizmos.Value);
            return overlay;
        }

        /// <summary>
        /// Null where <see cref="SupportDirectSelection"/> is false. The colour resolver is made for
        /// the page active at the press.
        /// </summary>
        public ISelectionHandler CreateSelectionHandler(PageObjectControl pageObjectControl, DependencyObject source, ModifierKey key)
        {
            // Each press builds a new handler with a new swatch source for this key and a new
            // scheme resolver, so nothing is shared between presses.
            if (IsChart)
                return new ChartObjectSelectionHandler(_window, _projectPipeline, _selectionPipeline, _highlightPipeline, _commands, _uiHandler, pageObjectControl,
                    _fontRepository, _colorSwatchSourceFactory.Create(_pageObjectKey), _colorSchemeResolverFactory.Create(), _pageObjectKey, _configuration, _viewModelFactory);

            // Tables and every other kind land here, which matches SupportDirectSelection being
            // false for them.
            if (!IsGantt)
                return null;

            return new GanttPageObjectSelectionHandler(_window, _uiHandler, pageObjectControl, _pageObjectKey, _projectPipeline, _selectionPipeline,
                _highlightPipeline, _colorSwatchSourceFactory.Create(_pageObjectKey), _colorSchemeResolverFactory.Create(), _viewModelFactory);
        }

        public void HandleDeselection()
        {
            // The factory gives every handler of the window this same pipeline, so pushing the
            // empty highlight clears highlights shown by any page object, not only this one.
            _highlightPipeline.Push(PageHighlight.Empty);
        }

        public bool HandleKeyDown(ModifierKey modifierKey, Key key, bool isRepeat) => false;

        public bool HandleKeyUp(ModifierKey modifierKey, Key key) => false;

        public bool HandleTextInput(object originalSource, ModifierKey modifierKey, string keyChar) => false;

        /// <summary>
        /// Over a selected page object the cell toolbox under the mouse, if any, is shown.
        /// </summary>
        public void OnMouseHover(PageObjectControl pageObjectControl, MouseEventArgs e, PageObjectControl.PageObjectSelectionState state)
        {
            // Hovering over a control in any state other than Selected shows nothing.
            if (state != PageObjectControl.PageObjectSelectionState.Selected)
                return;

            // The mouse position is taken relative to the control, so the producer receives
            // coordinates in the control's own space.
            var toolbox = _cellToolboxProducer.CreateToolbox(pageObjectControl, e.GetPosition(pageObjectControl), _viewModelFactory);
            // The producer returns an optional toolbox, and only a present one is passed to the UI
            // handler to execute.
            if (toolbox.HasValue)
                _uiHandler.Execute(toolbox.GetValueOrDefault());
        }

        /// <summary>
        /// The handler holds no subscription of its own.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
