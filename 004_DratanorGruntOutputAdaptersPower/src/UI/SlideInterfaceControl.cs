using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Input;
using Dratanor.Library;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.Gizmos;
using Dratanor.Oak.UI.Icons;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.UI.WpfControls;
using Dratanor.WebApi.Models;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using Size = System.Windows.Size;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// The interactive layer over the slide, in slide points: a control over each page object of the
    /// active slide, whose handler builds its gizmos, takes its presses, keys, text and hover and
    /// gives its context menu; the selection of more than one object, which moves as a whole; moving
    /// a page object to another place, picking where a new object goes, choosing the key shape the
    /// selection is aligned to, and the collision boxes of the page objects. The page objects'
    /// notifications are shown as they come.
    /// </summary>
    public sealed class SlideInterfaceControl : Grid, IDisposable
    {
        private static readonly Brush s_keyShapeBorder = new SolidColorBrush(Color.FromRgb(0, 120, 215));

        private readonly ICellToolboxProducer _cellToolboxProducer;
        private readonly IConfiguration _configuration;
        private readonly IDocumentWindow _documentWindow;
        private readonly BrushSelector _highlightBrushSelector = new BrushSelector(GizmoBrushes.HighlightOutline);
        private readonly IHotkeyListener _hotkeyListener;
        private readonly IIconGeometryLibrary _iconGeometryLibrary;
        private readonly Canvas _keyShapeLayer = new Canvas { Visibility = Visibility.Collapsed, Background = Brushes.Transparent };
        private readonly IMouseCaptureServiceFactory _mouseCaptureServiceFactory;
        private readonly MultiBoundsControl _multiBoundsControl;
        private readonly IPageObjectNotificationProvider _notificationProvider;
        private readonly IPageBoundsRoundingLayout _pageBoundsRoundingLayout;
        private readonly IPageObjectControlHandlerFactory _pageObjectControlHandlerFactory;
        private readonly Dictionary<PageObjectKey, (PageObjectControl Control, IDisposable Notifications)> _pageObjectControls = new Dictionary<PageObjectKey, (PageObjectControl, IDisposable)>();
        private readonly Canvas _pageObjectLayer = new Canvas();
        private readonly PickInsertionPositionControl _pickInsertionPositionControl;
        private readonly PageObjectPositionControl _positionControl;
        private readonly IResultInspector _resultInspector;
        private readonly IScaleService _scaleService;
        private readonly IScheduler _scheduler;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly Win32SendKeyService _sendKeyService = new Win32SendKeyService();
        private readonly ISlideInterfaceModel _slideInterfaceModel;
        private readonly Grid _slideAreaGrid;
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();
        private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;
        private readonly IUIHandler _uiHandler;
        private readonly LockableVisualStateService _visualStateService = new LockableVisualStateService();
        private readonly IWindowsNativeService _windowsNativeService;
        private IMouseCaptureService _capture;
        private MultiBoundsSelectionHandler _multiBoundsSelectionHandler;
        private PageObjectControl _pressedControl;
        private MouseButton _pressedButton;
        private ISelectionHandler _selectionHandler;

        public SlideInterfaceControl(IProjectPipeline projectPipeline, ISelectionPipeline selectionPipeline, IUIHandler uiHandler,
            IDocumentWindow documentWindow, IResultInspector resultInspector, ISlideInterfaceModel slideInterfaceModel,
            IScaleService scaleService, IIconGeometryLibrary iconGeometryLibrary, IConfiguration configuration, IKeyHandler keyHandler,
            IVisualStateInfluencer visualStateInfluencer, IWindowsNativeService windowsNativeService, Grid slideAreaGrid,
            ICellToolboxProducer cellToolboxProducer, IMetricsTracker metricsTracker, ITopLevelExceptionHandler topLevelExceptionHandler,
            IPageObjectControlHandlerFactory pageObjectControlHandlerFactory, IStatefulCommandHandlerContainer commands,
            IPageObjectNotificationProvider notificationProvider, IHotkeyListener hotkeyListener, LicenseCapabilityService licenseCapabilityService,
            IPageBoundsRoundingLayout pageBoundsRoundingLayout, IMouseCaptureServiceFactory mouseCaptureServiceFactory, IMouseService mouseService,
            IScheduler scheduler)
        {
            if (projectPipeline == null) throw new ArgumentNullException(nameof(projectPipeline));
            // The keys that reach the overlay go on to the key handler through the document window
            // (the overlay decorator's); the mouse service has no member to call, and the overlay's
            // actions are tracked where the command container runs them.
            if (keyHandler == null) throw new ArgumentNullException(nameof(keyHandler));
            if (mouseService == null) throw new ArgumentNullException(nameof(mouseService));
            if (metricsTracker == null) throw new ArgumentNullException(nameof(metricsTracker));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _pageBoundsRoundingLayout = pageBoundsRoundingLayout ?? throw new ArgumentNullException(nameof(pageBoundsRoundingLayout));
            _hotkeyListener = hotkeyListener ?? throw new ArgumentNullException(nameof(hotkeyListener));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            _slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
            _scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            _iconGeometryLibrary = iconGeometryLibrary ?? throw new ArgumentNullException(nameof(iconGeometryLibrary));
            _windowsNativeService = windowsNativeService ?? throw new ArgumentNullException(nameof(windowsNativeService));
            _slideAreaGrid = slideAreaGrid ?? throw new ArgumentNullException(nameof(slideAreaGrid));
            _cellToolboxProducer = cellToolboxProducer ?? throw new ArgumentNullException(nameof(cellToolboxProducer));
            _topLevelExceptionHandler = topLevelExceptionHandler ?? throw new ArgumentNullException(nameof(topLevelExceptionHandler));
            _pageObjectControlHandlerFactory = pageObjectControlHandlerFactory ?? throw new ArgumentNullException(nameof(pageObjectControlHandlerFactory));
            _notificationProvider = notificationProvider ?? throw new ArgumentNullException(nameof(notificationProvider));
            _mouseCaptureServiceFactory = mouseCaptureServiceFactory ?? throw new ArgumentNullException(nameof(mouseCaptureServiceFactory));
            _scheduler = scheduler ?? throw new ArgumentNullException(nameof(scheduler));

            CollisionBoxCanvas = new CollisionBoxCanvas(slideInterfaceModel);
            _multiBoundsControl = new MultiBoundsControl(slideInterfaceModel, commands);
            _positionControl = new PageObjectPositionControl(documentWindow, slideInterfaceModel, resultInspector, commands);
            _pickInsertionPositionControl = new PickInsertionPositionControl(slideInterfaceModel, resultInspector, documentWindow, scaleService);

            // Later children lie over earlier ones: the page objects' controls over the collision
            // boxes, the selection of more than one over them, the key shapes over everything while
            // they are offered.
            Children.Add(CollisionBoxCanvas);
            Children.Add(_pageObjectLayer);
            Children.Add(_multiBoundsControl);
            Children.Add(_positionControl);
            Children.Add(_pickInsertionPositionControl);
            Children.Add(_keyShapeLayer);

            // A press's moves and release are taken over the whole slide area, which the mouse is
            // captured to while the press lasts.
            _slideAreaGrid.MouseMove += OnPressMove;
            _slideAreaGrid.MouseUp += OnPressEnd;
            _multiBoundsControl.MouseDown += OnMultiBoundsMouseDown;

            // The controls follow the objects of the active slide and each new drawing of them; the
            // selection marks theirs.
            _subscriptions.Add(projectPipeline.Select(_ => true).Merge(slideInterfaceModel.Changed)
                .ObserveOn(scheduler)
                .Subscribe(_ => Guard(UpdatePageObjectControls)));
            _subscriptions.Add(selectionPipeline.ObserveOn(scheduler).Subscribe(x => Guard(() => UpdateSelectionStates(x))));
            _subscriptions.Add(visualStateInfluencer.VisualStateSignal.ObserveOn(scheduler).Subscribe(SetVisualState));
            // Editing a page object on the slide follows the licence: without the capability the
            // page objects' controls take no input (their commands are gated by the command
            // container as well).
            _subscriptions.Add(licenseCapabilityService.HasLicenseCapability(LicenseCapability.Edit).ObserveOn(scheduler)
                .Subscribe(x => _pageObjectLayer.IsHitTestVisible = x));
            // Weak: the listener outlives the window whose overlay holds this control.
            _hotkeyListener.HotkeyPressed.Add(OnHotkeyPressed, true);

            _keyShapeLayer.MouseLeftButtonDown += (sender, e) => EndSelectKeyShape();
            _keyShapeLayer.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                    EndSelectKeyShape();
            };
        }

        public CollisionBoxCanvas CollisionBoxCanvas { get; }

        public void BeginPositionObject(PageObjectKey pageObjectKey)
        {
            _positionControl.StartMove(pageObjectKey);
        }

        /// <summary>
        /// Outlines every candidate; a click on one ends the choice with it, a click beside them
        /// or Escape ends it without one.
        /// </summary>
        public void BeginSelectKeyShape(IEnumerable<IPositionShape> candidatePositions, Action<IPositionShape> action)
        {
            _keyShapeLayer.Children.Clear();
            foreach (var candidate in candidatePositions)
            {
                var outline = new Border
                {
                    Width = candidate.Width,
                    Height = candidate.Height,
                    Background = Brushes.Transparent,
                    BorderBrush = s_keyShapeBorder,
                    BorderThickness = new Thickness(candidate.IsSelected ? 2 : 1),
                    Cursor = Cursors.Hand,
                };
                Canvas.SetLeft(outline, candidate.Left);
                Canvas.SetTop(outline, candidate.Top);
                outline.MouseLeftButtonDown += (sender, e) =>
                {
                    e.Handled = true;
                    EndSelectKeyShape();
                    action(candidate);
                };
                _keyShapeLayer.Children.Add(outline);
            }

            _keyShapeLayer.Visibility = Visibility.Visible;
            _keyShapeLayer.Focusable = true;
            _keyShapeLayer.Focus();
        }

        public void Dispose()
        {
            EndSelectKeyShape();
            EndPress();
            _subscriptions.Dispose();
            _hotkeyListener.HotkeyPressed.Remove(OnHotkeyPressed);
            _slideAreaGrid.MouseMove -= OnPressMove;
            _slideAreaGrid.MouseUp -= OnPressEnd;
            foreach (var key in _pageObjectControls.Keys.ToList())
                RemovePageObjectControl(key);
            CollisionBoxCanvas.Dispose();
            _positionControl.TryCancelMove();
            Children.Clear();
        }

        public void PickInsertionPosition(Action<Maybe<IPlaceholder>, IPositionDefinition> callback, Size defaultSize)
        {
            _pickInsertionPositionControl.Start(callback, defaultSize);
        }

        private void EndSelectKeyShape()
        {
            _keyShapeLayer.Visibility = Visibility.Collapsed;
            _keyShapeLayer.Children.Clear();
        }

        /// <summary>
        /// An exception in the overlay's input or updates goes to the top-level handler, not into
        /// the host.
        /// </summary>
        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                _topLevelExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// A control a page object of the active slide that the latest result has drawn, placed at
        /// its bounds on the page; the others' controls go.
        /// </summary>
        private void UpdatePageObjectControls()
        {
            var drawn = PageObjectControls.Find(_slideInterfaceModel, _resultInspector);
            foreach (var key in _pageObjectControls.Keys.Except(drawn.Select(x => x.Key)).ToList())
                RemovePageObjectControl(key);

            foreach (var (key, renderResult) in drawn)
            {
                if (!_pageObjectControls.TryGetValue(key, out var entry))
                {
                    entry = (CreatePageObjectControl(key), ShowNotifications(key));
                    _pageObjectControls[key] = entry;
                    _pageObjectLayer.Children.Add(entry.Control);
                }

                // On whole device pixels at the window's zoom, as the page's drawing lies.
                var bounds = new Rect(renderResult.RenderBounds.Left, renderResult.RenderBounds.Top, renderResult.RenderBounds.Width, renderResult.RenderBounds.Height);
                bounds = Rect.Transform(bounds, _pageBoundsRoundingLayout.CalculateTransform(_scaleService.Scale, bounds));
                Canvas.SetLeft(entry.Control, bounds.Left);
                Canvas.SetTop(entry.Control, bounds.Top);
                entry.Control.Width = bounds.Width;
                entry.Control.Height = bounds.Height;
                entry.Control.Update(renderResult);
            }

            _multiBoundsControl.Update();
            UpdateSelectionStates(_selectionPipeline.LastResult);
        }

        private PageObjectControl CreatePageObjectControl(PageObjectKey key)
        {
            var handler = _pageObjectControlHandlerFactory.Create(key, _scaleService, _visualStateService, _highlightBrushSelector, _cellToolboxProducer);
            var control = new PageObjectControl(key, handler) { Focusable = true };
            control.MouseDown += (sender, e) => Guard(() => OnPageObjectMouseDown(control, e));
            control.MouseMove += (sender, e) => Guard(() =>
            {
                if (_pressedControl == null)
                    control.Handler.OnMouseHover(control, e, control.SelectionState);
            });
            control.KeyUp += (sender, e) => Guard(() => e.Handled = control.Handler.HandleKeyUp(ModifierKey.GetCurrent(), e.Key));
            control.TextInput += (sender, e) => Guard(() => e.Handled = control.Handler.HandleTextInput(e.OriginalSource, ModifierKey.GetCurrent(), e.Text));
            return control;
        }

        private void RemovePageObjectControl(PageObjectKey key)
        {
            var (control, notifications) = _pageObjectControls[key];
            _pageObjectControls.Remove(key);
            if (_pressedControl == control)
                EndPress();
            notifications?.Dispose();
            _pageObjectLayer.Children.Remove(control);
            control.Dispose();
        }

        /// <summary>
        /// Each notification of the page object is shown when it appears, while the warnings are to
        /// be shown on the slide.
        /// </summary>
        private IDisposable ShowNotifications(PageObjectKey key)
        {
            var shown = ImmutableList<IPageObjectNotification>.Empty;
            return _notificationProvider.Notifications(key)
                .ObserveOn(_scheduler)
                .Subscribe(current => Guard(() =>
                {
                    if (_configuration.IsEnabled("DataWarningsInSlide"))
                    {
                        foreach (var operation in PageObjectControls.Announce(shown, current))
                            _uiHandler.Execute(operation);
                    }
                    shown = current;
                }));
        }

        private void UpdateSelectionStates(PageSelectionResult selectionResult)
        {
            foreach (var (control, _) in _pageObjectControls.Values)
            {
                var selected = selectionResult != null && selectionResult.IsPageObjectSelected(control.PageObjectKey);
                if (control.SelectionState == PageObjectControl.PageObjectSelectionState.Selected && !selected)
                    control.Handler.HandleDeselection();
                control.SelectionState = selected ? PageObjectControl.PageObjectSelectionState.Selected : PageObjectControl.PageObjectSelectionState.NotSelected;
            }
        }

        /// <summary>
        /// A press selects the page object (see <see cref="PageObjectControls.SelectOnPress"/>); its
        /// handler's selection handler, where the kind has one, follows the press to its release.
        /// </summary>
        private void OnPageObjectMouseDown(PageObjectControl control, MouseButtonEventArgs e)
        {
            EndPress();
            var key = ModifierKey.GetCurrent();
            var selection = PageObjectControls.SelectOnPress(_selectionPipeline.LastResult, _resultInspector.FindPageObjectResult(control.PageObjectKey), key);
            if (selection.HasValue)
            {
                _selectionPipeline.Push(selection.Value);
                if (!(key.IsCtrl || key.IsShift))
                    _documentWindow.Unselect();
            }

            _pressedControl = control;
            _pressedButton = e.ChangedButton;
            _capture = _mouseCaptureServiceFactory.Create(_slideAreaGrid, CaptureMode.SubTree);
            _capture.EstablishCapture();
            _selectionHandler = control.Handler.CreateSelectionHandler(control, e.OriginalSource as DependencyObject, key);
            _selectionHandler?.OnMouseDown(key, e);
        }

        private void OnPressMove(object sender, MouseEventArgs e)
        {
            Guard(() =>
            {
                _selectionHandler?.OnMouseMove(e);
                _multiBoundsSelectionHandler?.OnMouseMove(e);
            });
        }

        /// <summary>
        /// A right click on a page object opens its context menu.
        /// </summary>
        private void OnPressEnd(object sender, MouseButtonEventArgs e)
        {
            Guard(() =>
            {
                var control = _pressedControl;
                var button = _pressedButton;
                _selectionHandler?.OnMouseUp(e);
                _multiBoundsSelectionHandler?.OnMouseUp(e);
                EndPress();
                if (control != null && button == MouseButton.Right && e.ChangedButton == MouseButton.Right)
                    OpenContextMenu(control);
            });
        }

        private void EndPress()
        {
            _capture?.ReleaseCapture();
            _capture = null;
            _pressedControl = null;
            _selectionHandler = null;
            _multiBoundsSelectionHandler = null;
        }

        /// <summary>
        /// The entries the page object's handler gives; their icons are drawn from the icon
        /// library.
        /// </summary>
        private void OpenContextMenu(PageObjectControl control)
        {
            var menu = new ExtendedContextMenu { PlacementTarget = control, Placement = PlacementMode.MousePoint };
            foreach (var item in control.Handler.GetContextMenuItems().Select(x => x.CreateMenuItem()))
            {
                if (item is ExtendedContextMenuItem entry && _iconGeometryLibrary.TryGetGeometry(entry.Icon, out var geometry))
                    ((MenuItem)entry).Icon = new System.Windows.Shapes.Path { Data = geometry, Fill = Brushes.Black, Stretch = Stretch.Uniform, Width = 16, Height = 16 };
                menu.Items.Add(item);
            }

            if (menu.Items.Count > 0)
                menu.IsOpen = true;
        }

        /// <summary>
        /// A press on an object of a selection of more than one: its handler selects, drags the
        /// whole selection or sets the reference object.
        /// </summary>
        private void OnMultiBoundsMouseDown(object sender, MouseButtonEventArgs e)
        {
            Guard(() => BeginMultiBoundsPress(e));
        }

        private void BeginMultiBoundsPress(MouseButtonEventArgs e)
        {
            EndPress();
            var position = e.GetPosition(this);
            var source = _slideInterfaceModel.Selections
                .Where(x => x.BoundingBox.Contains(position))
                .OrderByDescending(x => x.ZOrder)
                .FirstOrDefault();
            if (source == null)
                return;

            _multiBoundsSelectionHandler = new MultiBoundsSelectionHandler(this, source, _slideInterfaceModel, _resultInspector, _selectionPipeline,
                _selectionPipeline.LastResult, _documentWindow, _multiBoundsControl, _sendKeyService);
            _multiBoundsSelectionHandler.OnMouseDown(ModifierKey.GetCurrent(), e);
        }

        /// <summary>
        /// The keys pressed while the document window is the active one go to the selected page
        /// objects' handlers first; one that a handler takes does not reach the host.
        /// </summary>
        private void OnHotkeyPressed(IHotkeyListener sender, HotkeyPressedEventArgs e)
        {
            Guard(() =>
            {
                if (e.Handled || _windowsNativeService.GetActiveWindow() != _documentWindow.ApplicationWindow.Handle)
                    return;

                var handled = _pageObjectControls.Values
                    .Where(x => x.Control.SelectionState == PageObjectControl.PageObjectSelectionState.Selected)
                    .Any(x => x.Control.Handler.HandleKeyDown(e.Hotkey.Modifiers, e.Hotkey.Key, false));
                if (handled)
                    e.SetHandled();
            });
        }

        /// <summary>
        /// Faded, the page objects' controls show dimmed; hidden, they are gone until the state is
        /// normal again.
        /// </summary>
        private void SetVisualState(Oak.UI.Behaviors.VisualState state)
        {
            _pageObjectLayer.Opacity = state == Oak.UI.Behaviors.VisualState.Faded ? 0.3 : 1;
            _pageObjectLayer.Visibility = state == Oak.UI.Behaviors.VisualState.Hidden ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
