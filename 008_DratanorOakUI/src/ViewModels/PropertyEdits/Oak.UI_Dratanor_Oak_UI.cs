/*
 * Property-edit view models and canvas gizmos for the category axis and the bars of a chart or
 * table. The two view models watch the document pipeline (a page object for charts, a modifier for
 * tables) and pass each new set of category-axis settings and the plot definition to the base
 * class through UpdateValue, while a composite environment trigger reports when the edited object
 * is deselected or removed. BarPlotElementGizmo lets the user drag a selected bar along the
 * category axis. A press on the drag marker starts mouse capture, each move clamps the marker and
 * picks the nearest drop point, and release rebuilds the series order and runs it as a
 * ChangeChartStructureProcess through a history command. The two builders place either that gizmo
 * or a plain RectangularElementGizmo on a canvas at an artifact's bounds, and GizmoBrushes holds
 * shared frozen brushes.
 */
namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    using Dratanor.Foundation;
    using Dratanor.Library.MVVM;
    using Dratanor.Library.Threading;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using Dratanor.Oak.Core.Plotting;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Observers;
    using Dratanor.Oak.Core.Theming;
    using Dratanor.Oak.UI.ViewModels.ExtraServices;
    using System;

    /// <summary>
    /// Category-axis editor for a page object that is a chart: its values come from the
    /// ChartObjectResult the pipeline produces for pageObjectKey, and it registers with the base as
    /// ShowCategoryAxisSettingsType.Chart.
    /// </summary>
    public sealed class ChartCategoryAxisPropertyEditVM : CategoryAxisBasePropertyEditVM, IEnvironmentTriggerProvider, IViewable, IDisposable
    {
        /// <summary>
        /// Flag checked at the start of Dispose so that repeated calls do not dispose the observer
        /// again.
        /// </summary>
        private readonly InterlockedBoolean _isDisposed;

        /// <summary>
        /// Watches the page object in the session pipeline and calls Handle with each result;
        /// disposed in Dispose.
        /// </summary>
        private readonly PageObjectObserver _pageObjectObserver;

        public ChartCategoryAxisPropertyEditVM(
            PlotDefinitionKey plotDefinitionKey,
            ICategoryAxisSettings categoryAxisSettings,
            Theme theme,
            PageObjectKey pageObjectKey,
            IUIManager uiManager) : base(plotDefinitionKey, categoryAxisSettings, ShowCategoryAxisSettingsType.Chart, theme, uiManager)
        {
            this._isDisposed = new InterlockedBoolean(false);

            // uiManager is dereferenced below for the pipeline and the shared selection state, so
            // a null argument fails here with ArgumentNullException.
            if (uiManager == null)
            {
                throw new ArgumentNullException(nameof(uiManager));
            }

            this._pageObjectObserver = new PageObjectObserver(uiManager.Session.Pipeline, pageObjectKey, this.Handle);
            // Runs Handle with the observer's latest result now instead of waiting for the next
            // change, so the edit starts with the chart's current settings.
            this._pageObjectObserver.CallbackWithLastResult();

            // Combines a deselection trigger on the shared page-object selection and a removal
            // trigger on the pipeline, both keyed on the same page object, into the single trigger
            // exposed below.
            this.EnvironmentTrigger = new CompositeEnvironmentTrigger(
                (IEnvironmentTrigger)new PageObjectDeselectedEnvironmentTrigger(pageObjectKey, uiManager.SharedSelectionState.Dynamic.PageObjects),
                (IEnvironmentTrigger)new PageObjectRemovedEnvironmentTrigger(uiManager.Session.Pipeline, pageObjectKey));
        }

        public IEnvironmentTrigger EnvironmentTrigger { get; }

        /// <summary>
        /// Empty results and results for non-chart page objects are ignored, leaving the last shown
        /// values in place; otherwise the chart's category-axis settings and the plot definition
        /// from its structure go to UpdateValue.
        /// </summary>
        private void Handle(Maybe<IPageObjectResult> result)
        {
            if (!result.HasValue)
            {
                return;
            }

            ChartObjectResult? pageObjectResult = result.Value as ChartObjectResult;

            if (pageObjectResult == null)
            {
                return;
            }

            PlotDefinition plotDefinition = pageObjectResult.ChartObject.Structure.PlotDefinition;

            this.UpdateValue(pageObjectResult.ChartObject.CategoryAxisSettings, plotDefinition);
        }

        /// <summary>
        /// When CompareExchangeTo(true) returns true the call exits at once, so only the first
        /// Dispose reaches the observer.
        /// </summary>
        public void Dispose()
        {
            if (this._isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            this._pageObjectObserver?.Dispose();
        }
    }
}

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    using Dratanor.Foundation;
    using Dratanor.Library.MVVM;
    using Dratanor.Library.Threading;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using Dratanor.Oak.Core.Plotting;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Observers;
    using Dratanor.Oak.Core.Theming;
    using Dratanor.Oak.UI.ViewModels.ExtraServices;
    using System;

    /// <summary>
    /// Category-axis editor for a table. Unlike the chart version it follows a modifier rather than
    /// the page object, reads settings and plot definition from a ChartModifier, and passes
    /// ShowCategoryAxisSettingsType.Table to the base.
    /// </summary>
    public sealed class TableCategoryAxisPropertyEditVM : CategoryAxisBasePropertyEditVM, IEnvironmentTriggerProvider, IViewable, IDisposable
    {
        private readonly InterlockedBoolean _isDisposed;

        /// <summary>
        /// Watches modifierKey in the pipeline and calls OnModifierChanged; disposed in Dispose.
        /// </summary>
        private ModifierObserver _observer;

        public TableCategoryAxisPropertyEditVM(
            PlotDefinitionKey plotDefinitionKey,
            ICategoryAxisSettings categoryAxisSettings,
            Theme theme,
            PageObjectKey pageObjectKey,
            ModifierKey modifierKey,
            IUIManager uiManager) : base(plotDefinitionKey, categoryAxisSettings, ShowCategoryAxisSettingsType.Table, theme, uiManager)
        {
            this._isDisposed = new InterlockedBoolean(false);

            if (uiManager == null)
            {
                throw new ArgumentNullException(nameof(uiManager));
            }

            this._observer = new ModifierObserver(uiManager.Session.Pipeline, modifierKey, this.OnModifierChanged);
            // Feeds the modifier's latest result through OnModifierChanged right away, so the view
            // model starts with current values.
            this._observer.CallbackWithLastResult();

            // Three triggers: the page object is deselected, the page object is removed, or the
            // modifier itself is removed from the pipeline.
            this.EnvironmentTrigger = new CompositeEnvironmentTrigger(
                (IEnvironmentTrigger)new PageObjectDeselectedEnvironmentTrigger(pageObjectKey, uiManager.SharedSelectionState.Dynamic.PageObjects),
                (IEnvironmentTrigger)new PageObjectRemovedEnvironmentTrigger(uiManager.Session.Pipeline, pageObjectKey),
                (IEnvironmentTrigger)new ModifierRemovedEnvironmentTrigger(uiManager.Session.Pipeline, modifierKey));
        }

        public IEnvironmentTrigger EnvironmentTrigger { get; }

        /// <summary>
        /// Results with no value, or whose modifier is not a ChartModifier, are skipped. The
        /// settings and plot definition come straight from the modifier rather than from a
        /// page-object structure.
        /// </summary>
        private void OnModifierChanged(Maybe<ModifierObserverResult> result)
        {
            if (!result.HasValue)
            {
                return;
            }

            ChartModifier? chartModifier = result.Value.Modifier as ChartModifier;
            if (chartModifier == null)
            {
                return;
            }

            this.UpdateValue(chartModifier.CategoryAxisSettings, chartModifier.PlotDefinition);
        }

        /// <summary>
        /// Uses the same once-only guard as the chart view model before disposing the modifier
        /// observer.
        /// </summary>
        public void Dispose()
        {
            if (this._isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            this._observer?.Dispose();
        }
    }
}

namespace Dratanor.Oak.UI.Gizmos
{
    using Dratanor.Foundation;
    using Dratanor.Library;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Processes;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Plotting;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Highlighting;
    using Dratanor.Oak.Core.Processes.Observers;
    using Dratanor.Oak.Core.Rendering;
    using Dratanor.Oak.Core.Selections;
    using Dratanor.Oak.Core.Selections.Services;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.UI.Behaviors;
    using Dratanor.Oak.UI.Scaling;
    using System;
    using System.Collections.Immutable;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Gizmo drawn over one bar element of a chart. Once selected, it shows a double-headed drag
    /// marker that lets the user move that series to another position in the chart's series list.
    /// </summary>
    public class BarPlotElementGizmo : ShapeGizmoBase 
    {
        #region Fields

        /// <summary>
        /// Base radius in device-independent units, scaled by the hairline width. Drop-point
        /// circles use it directly and the drag hit test doubles it.
        /// </summary>
        protected const double c_interactionPointRadius = 7;

        /// <summary>
        /// Shared by all instances and built once in the static constructor.
        /// </summary>
        private static readonly Geometry s_dragGeometry;
        private static readonly Brush s_penBrush;
        private static readonly Brush s_penBrush_Active;

        private readonly DocumentUtilityHub _documentUtilityHub;
        private readonly BarPlotElementGizmoSource _gizmoSource;
        private readonly MouseCaptureService<BarPlotElementGizmo> _mouseService;
        private readonly PageObjectObserver _observer;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IUIManager _uiManager;

        /// <summary>
        /// Where the drag marker is drawn. It starts at the drag point's position and, during a
        /// drag, follows the mouse, clamped to the drop-point span along one axis.
        /// </summary>
        private Point _activeDragPointPosition;
        /// <summary>
        /// The source's drag point while the gizmo is selected, otherwise null; OnRender and
        /// OnMouseMove skip all drag drawing and movement while it is null.
        /// </summary>
        private BarPlotElementGizmoSource.InteractionPoint? _activeDragPoint;
        /// <summary>
        /// Drop point nearest the mouse on the last move during a drag, or null when none was
        /// within range; read on release to choose the new series index.
        /// </summary>
        private BarPlotElementGizmoSource.InteractionPoint? _activeDropPoint;

        /// <summary>
        /// True from a press on the drag marker until mouse capture is released.
        /// </summary>
        private bool _isDragging;
        private bool _isMouseOver;

        /// <summary>
        /// Latest ChartObjectResult seen for the page object; the series reorder reads the current
        /// series list from it.
        /// </summary>
        private ChartObjectResult? _lastResult;
        private Dratanor.Events.EventListener _listener;

        #endregion Fields

        #region Constructors
        /// <summary>
        /// Looks up the two teal brushes in the application resources, so Application.Current must
        /// exist when the type is first used.
        /// </summary>
        static BarPlotElementGizmo()
        {
            s_penBrush = (Brush)Application.Current.Resources["Teal.Light"];
            s_penBrush_Active = (Brush)Application.Current.Resources["Teal.Darker"];

            // A vertical double-headed arrow centred on the origin. Its tips are at y = -8 and y =
            // 8, its heads are 10 units wide (x from -5 to 5), and its shaft is 4 units wide (x
            // from -2 to 2) between y = -3 and y = 3.
            PathGeometry dragGeometry = new PathGeometry();

            dragGeometry.Figures.Add(
                new PathFigure(
                    start : new Point(0, -8),
                    segments: new PathSegment[]
                    {
                        new LineSegment(new Point(5, -3), true),
                        new LineSegment(new Point(2, -3), true),
                        new LineSegment(new Point(2, 3), true),
                        new LineSegment(new Point(5, 3), true),
                        new LineSegment(new Point(0, 8), true),
                        new LineSegment(new Point(-5, 3), true),
                        new LineSegment(new Point(-2, 3), true),
                        new LineSegment(new Point(-2, -3), true),
                        new LineSegment(new Point(-5, -3), true)
                    },
                    closed: true));

            // Frozen so the single static geometry can be shared by every gizmo and used from any
            // thread without change tracking.
            dragGeometry.Freeze();

            s_dragGeometry = dragGeometry;
        }

        public BarPlotElementGizmo(
            PageObjectKey pageObjectKey,
            IUIManager uiManager,
            DocumentUtilityHub documentUtilityHub,
            GraphicShapeSelectionService graphicShapeSelectionService,
            IScaleService scaleService,
            SyntaxNodeIdentifier identifier,
            IPipelineTarget<PageHighlightResult> highlightManager,
            BrushSelector highlightBrushSelector,
            BarPlotElementGizmoSource gizmoSource
            ) : base(graphicShapeSelectionService, scaleService, identifier, highlightManager, highlightBrushSelector, isDetermineSelectionHovered : true)
        {
            // documentUtilityHub is required because its session pipeline feeds the page-object
            // observer created below.
            this._documentUtilityHub = documentUtilityHub ?? throw new ArgumentNullException(nameof(documentUtilityHub));

            // SubTree capture keeps mouse input going to this gizmo and its children while a drag
            // runs; the CaptureReleased subscription clears the drag state when capture ends.
            this._mouseService = new MouseCaptureService<BarPlotElementGizmo>(this, CaptureMode.SubTree);
            this._listener.SubscribeStrong(this._mouseService.CaptureReleased, this.OnMouseCaptureReleased);

            this._pageObjectKey = pageObjectKey;
            this._uiManager = uiManager;

            this._gizmoSource = gizmoSource;

            // Observer callbacks go to OnPageObjectChanged, which keeps only chart results.
            this._observer = new PageObjectObserver(this._documentUtilityHub.Session.Pipeline, this._pageObjectKey, this.OnPageObjectChanged);

            // Reads the observer's stored result directly so _lastResult is set before any change
            // notification arrives; UpdateActivePoint then picks the drag point according to the
            // current selection.
            this.UpdateLastResult();

            this.UpdateActivePoint();
        }
        #endregion Constructors

        #region Properties
        protected override string AutomationName
        {
            get
            {
                return "Bar";
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Limits value to the range from min to max. For example, Clamp(130, 40, 100) gives 100
        /// and Clamp(20, 40, 100) gives 40.
        /// </summary>
        private double Clamp(double value, double min, double max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// The transforms move the origin to position, rotate the arrow by 90 degrees for vertical
        /// charts so it points along the X axis the marker moves on, then shift it by offset along
        /// the arrow's own axis. Every Push has a matching Pop in reverse order, including the
        /// conditional rotation, otherwise later drawing would keep the transform.
        /// </summary>
        private void DrawDragGraphics(DrawingContext drawingContext, double hairline, Point position, double offset)
        {
            // Dark teal outline while dragging, light teal otherwise, both one hairline wide.
            Pen dropPoint = this._isDragging ? new Pen(s_penBrush_Active, hairline) : new Pen(s_penBrush, hairline);

            drawingContext.PushTransform(new TranslateTransform(position.X, position.Y));

            if (this._gizmoSource.ChartDirection == ChartDirection.Vertical)
            {
                drawingContext.PushTransform(new RotateTransform(90));
            }

            drawingContext.PushTransform(new TranslateTransform(0, offset));

            // Draw drag marker
            drawingContext.DrawGeometry(
                Brushes.White,
                dropPoint,
                s_dragGeometry);

            drawingContext.Pop();

            if (this._gizmoSource.ChartDirection == ChartDirection.Vertical)
            {
                drawingContext.Pop();
            }

            drawingContext.Pop();
        }

        /// <summary>
        /// Draws a 2-unit-wide line of length DropLineLenght centred on the drop point, vertical
        /// for vertical charts and horizontal otherwise. For example, with a length of 40 and
        /// centre (100, 50) in a vertical chart, it runs from (100, 70) to (100, 30).
        /// </summary>
        private void DrawDropLine(DrawingContext drawingContext, Point lineCenterPoint)
        {
            Point start = lineCenterPoint;
            Point end = lineCenterPoint;

            if (this._gizmoSource.ChartDirection == ChartDirection.Vertical)
            {
                start.Offset(0, this._gizmoSource.DropLineLenght / 2);
                end.Offset(0, -this._gizmoSource.DropLineLenght / 2);
            }
            else
            {
                start.Offset(this._gizmoSource.DropLineLenght / 2, 0);
                end.Offset(-this._gizmoSource.DropLineLenght / 2, 0);
            }

            drawingContext.DrawLine(new Pen(s_penBrush_Active, 2), start, end);
        }

        /// <summary>
        /// Measures only along the axis the marker moves on (X for vertical charts, Y otherwise)
        /// and returns the nearest drop point closer than 21 units, or null if none is. With drop
        /// points at X = 40, 80 and 120 and the mouse at X = 95, the distances are 55, 15 and 25,
        /// so 80 wins; at X = 150 the nearest is 30 away and nothing is returned. Ties keep the
        /// earlier point because the test is strictly less than.
        /// </summary>
        private BarPlotElementGizmoSource.InteractionPoint? GetClosestDropPointAt(Point position)
        {
            BarPlotElementGizmoSource.InteractionPoint? closestDropPoint = null;

            double closestDropPointDistance = 21;

            foreach (BarPlotElementGizmoSource.InteractionPoint dropPoint in this._gizmoSource.DropPoints)
            {
                double currentDropPointDistance = this._gizmoSource.ChartDirection == ChartDirection.Vertical
                    ? Math.Abs(position.X - dropPoint.Position.X)
                    : Math.Abs(position.Y - dropPoint.Position.Y);

                if (currentDropPointDistance < closestDropPointDistance)
                {
                    closestDropPointDistance = currentDropPointDistance;
                    closestDropPoint = dropPoint;
                }
            }

            return closestDropPoint;
        }

        /// <summary>
        /// Hit test around the drag point using the sum of the X and Y distances, which gives a
        /// diamond-shaped area rather than a circle. With a hairline of 1 the limit is 14: a press
        /// 5 units right and 8 below sums to 13 and hits, while 7 and 7 sums to exactly 14 and
        /// misses.
        /// </summary>
        private BarPlotElementGizmoSource.InteractionPoint? GetDragPointAt(Point position)
        {
            double dragableRadius = 2 * c_interactionPointRadius * ScaleService.Hairline;

            BarPlotElementGizmoSource.InteractionPoint dragPoint = this._gizmoSource.DragPoint;

            // "Is mouse down on drag point?"
            bool isMouseDraggable = (Math.Abs(position.X - dragPoint.Position.X)
                    + Math.Abs(position.Y - dragPoint.Position.Y)
                    < dragableRadius);

            return isMouseDraggable ? dragPoint : null;
        }

        /// <summary>
        /// Handles IPageObject change notifications.
        /// </summary>
        private void OnPageObjectChanged(Maybe<IPageObjectResult> result)
        {
            // Empty or non-chart results leave _lastResult unchanged, so the gizmo keeps working
            // from the last chart it saw.
            if (!result.HasValue)
            {
                return;
            }

            ChartObjectResult? pageObjectResult = result.Value as ChartObjectResult;

            if (pageObjectResult == null)
            {
                return;
            }

            this._lastResult = pageObjectResult;
        }

        /// <summary>
        /// Handler for the capture service's CaptureReleased event: it ends the drag and redraws
        /// without the drop points.
        /// </summary>
        private void OnMouseCaptureReleased(MouseCaptureService<BarPlotElementGizmo> sender, EventArgs args)
        {
            this._isDragging = false;
            this.InvalidateVisual();
        }


        /// <summary>
        /// Takes the drag point from the gizmo source only while selected and resets the marker to
        /// that point, discarding any position left from an earlier drag. When not selected, the
        /// marker position keeps its old value but nothing is drawn because _activeDragPoint is
        /// null.
        /// </summary>
        private void UpdateActivePoint()
        {
            if (this.IsSelected)
            {
                this._activeDragPoint = this._gizmoSource.DragPoint;
            }
            else
            {
                this._activeDragPoint = null;
            }

            if (this._activeDragPoint != null)
            {
                var position = this._activeDragPoint.Position;
                this._activeDragPointPosition = new Point(position.X, position.Y);
            }

            InvalidateVisual();
        }

        /// <summary>
        /// Unlike OnPageObjectChanged, this pulls the observer's stored result; a missing or
        /// non-chart result leaves _lastResult as it was.
        /// </summary>
        private void UpdateLastResult()
        {
            Maybe<IPageObjectResult> potentialResult = this._observer.LastResult;

            ChartObjectResult? pageObjectResult = potentialResult.HasValue
                ? potentialResult.Value as ChartObjectResult
                : null;

            if (pageObjectResult != null)
            {
                this._lastResult = pageObjectResult;
            }
        }

        /// <summary>
        /// Commits a drag. Without a drag point or a chosen drop point it only resets the marker;
        /// otherwise it moves the dragged series item to the drop index and runs the new structure
        /// through a history command.
        /// </summary>
        private void UpdateSeriesPosition()
        {
            if (this._activeDragPoint == null
                || this._activeDropPoint == null)
            {
                UpdateActivePoint();
                return;
            }

            // Not null in this context
            ChartObjectResult lastResult = (ChartObjectResult)this._lastResult;

            ImmutableArray<ValueSourceItem> oldSeries = lastResult.Structure.PlotDefinition.Series.Items;
            // The drag and drop point indices are used directly as positions in the series list.
            ValueSourceItem elementToMove = oldSeries[this._activeDragPoint.Index];

            // The item is removed first and then inserted, so the drop index counts positions in
            // the shortened list. With series [A, B, C, D], drag index 0 and drop index 2,
            // RemoveAt(0) gives [B, C, D] and Insert(2, A) gives [B, C, A, D].
            ImmutableArray<ValueSourceItem> newSeries = oldSeries.RemoveAt(this._activeDragPoint.Index)
                .Insert(this._activeDropPoint.Index, elementToMove);

            // Only the series list changes; WithSeries carries over the rest of the chart
            // structure.
            ChartStructure newStructure = lastResult.ChartObject.Structure.WithSeries(newSeries);

            HistoryCommands.RunProcessHistoryCommand? command =
                new HistoryCommands.RunProcessHistoryCommand(
                            new ChangeChartStructureProcess(this._pageObjectKey, newStructure));

            // The process is wrapped in RunProcessHistoryCommand and executed through the command
            // handler container instead of altering the structure in place.
            this._uiManager.StatefulCommandHandlerContainer.Bake(command).Execute();
        }
        #endregion Methods

        #region Overrides of ShapeGizmoBase

        protected override void OnDisposed()
        {
            // Detach listener from mouse capture service before disposing it.
            this._listener.Unsubscribe(this._mouseService.CaptureReleased, this.OnMouseCaptureReleased);

            this._observer?.Dispose();
        }

        /// <summary>
        /// Selecting or deselecting the gizmo shows or hides the drag marker by recomputing
        /// _activeDragPoint.
        /// </summary>
        protected override void OnIsSelectedChanged()
        {
            this.UpdateActivePoint();
        }

        /// <summary>
        /// Hover state only decides whether the drag marker is drawn while no drag is running; this
        /// handler does not call the base.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            this._isMouseOver = true;
            this.InvalidateVisual();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            this._isMouseOver = false;
            this.InvalidateVisual();
        }

        /// <summary>
        /// A press starts a drag only when the gizmo is selected, no drag is running and the press
        /// hits the drag marker. In that case the event is marked handled and the base class never
        /// sees it; any other press goes to the base.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if(this.IsSelected && !this._isDragging)
            {
                Point mouseDownPosition = e.GetPosition(this);

                BarPlotElementGizmoSource.InteractionPoint? dragPoint = this.GetDragPointAt(mouseDownPosition);

                if (dragPoint != null)
                {
                    this._isDragging = true;
                    this._mouseService.EstablishCapture();
                    this.InvalidateVisual();
                    e.Handled = true;

                    return;
                }
            }

            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Releases capture first, then commits the reorder, and the base handler still runs
        /// afterwards. If no drop point was in range, UpdateSeriesPosition only resets the marker.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (this._isDragging)
            {
                if (this._mouseService.IsCaptured)
                {
                    this._mouseService.ReleaseCapture();
                }

                this.UpdateSeriesPosition();
            }
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves only while dragging with a drag point set. The drag point is added to the drop
            // points so the clamp range also covers the marker's own starting place.
            if(this._isDragging && this._activeDragPoint != null)
            {
                Point currentPos = e.GetPosition(this);

                var newDropPoints = _gizmoSource.DropPoints.Add(_gizmoSource.DragPoint);
                this._activeDragPointPosition = currentPos;

                double min;
                double max;
                // Vertical charts move the marker along X with Y fixed to the drag point;
                // horizontal charts move it along Y with X fixed. With drop points at X = 40 and
                // 120 and the drag point at 60, a mouse at X = 150 puts the marker at 120 and a
                // mouse at X = 10 puts it at 40.
                if (this._gizmoSource.ChartDirection == ChartDirection.Vertical)
                {
                    min = newDropPoints.Min(p => p.Position.X);
                    max = newDropPoints.Max(p => p.Position.X);

                    this._activeDragPointPosition = new Point(Clamp(currentPos.X, min, max), this._activeDragPoint.Position.Y);
                }
                else
                {
                    min = newDropPoints.Min(p => p.Position.Y);
                    max = newDropPoints.Max(p => p.Position.Y);

                    this._activeDragPointPosition = new Point(this._activeDragPoint.Position.X, Clamp(currentPos.Y, min, max));
                }

                // The drop point is picked from the unclamped mouse position, so a mouse far past
                // either end can leave the marker at that end while selecting no drop point.
                this._activeDropPoint = this.GetClosestDropPointAt(currentPos);
                this.InvalidateVisual();
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// No drag UI is drawn unless the gizmo is selected and has a drag point; the base
        /// rendering always runs afterwards.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext, Rect bounds)
        {
            if(this.IsSelected && this._activeDragPoint != null)
            {
                double hairline = this.ScaleService.Hairline;

                // The marker shows on hover or during a drag, at the clamped drag position.
                if (this._isMouseOver || this._isDragging)
                {
                    this.DrawDragGraphics(drawingContext, hairline, this._activeDragPointPosition, 0);
                }

                // During a drag, each drop point gets a circle of 7 hairlines' radius filled with
                // DimensionHeaderBrush and a 2-unit centre dot. The dot is dark teal for the
                // chosen drop point and white for the others, and the chosen one's drop line is
                // drawn first so its circles sit on top.
                if (this._isDragging)
                {
                    double radius = c_interactionPointRadius * hairline;

                    Brush fillBrush = DimensionIndexGizmo.DimensionHeaderBrush;

                    Pen solidPen = new Pen(LineSolidBrush, hairline)
                    {
                        DashStyle = DashStyles.Solid
                    };

                    foreach (BarPlotElementGizmoSource.InteractionPoint dropPoint in this._gizmoSource.DropPoints)
                    {
                        Point iPPosition = new Point(dropPoint.Position.X, dropPoint.Position.Y);

                        bool isDropPoint = this._activeDropPoint != null && this._activeDropPoint == dropPoint;

                        Brush fillingBrush = isDropPoint ? s_penBrush_Active : Brushes.White;

                        if (isDropPoint)
                        {
                            this.DrawDropLine(drawingContext, iPPosition);
                        }

                        drawingContext.DrawEllipse(fillBrush, solidPen, iPPosition, radius, radius);
                        drawingContext.DrawEllipse(fillingBrush, solidPen, iPPosition, 2, 2);
                    }
                }
            }

            base.OnRender(drawingContext, bounds);
        }
        #endregion Overrides of ShapeGizmoBase
    }
}

namespace Dratanor.Oak.UI.Gizmos
{
    using System.Windows.Media;

    /// <summary>
    /// Shared gizmo brushes, each created once in the static constructor.
    /// </summary>
    public static class GizmoBrushes
    {
        static GizmoBrushes()
        {
            // Brushes.White is already a frozen system brush, so it needs no Freeze call.
            LineContrastBrush = Brushes.White;

            // Alpha 1 of 255 leaves the brush practically invisible, while WPF hit testing still
            // counts any non-null brush.
            AlmostTransparentBrush = new SolidColorBrush(Color.FromArgb(1, 128, 128, 128)); // Nearly fully transparent gray brush
            // Freezing makes each brush read-only, so one instance can be shared across all gizmos
            // and threads.
            AlmostTransparentBrush.Freeze();

            LineSolidBrush = new SolidColorBrush(Color.FromRgb(160, 160, 160)); // Gunmetal
            LineSolidBrush.Freeze();

            // Background and border share one orange RGB value; the border's alpha of 160 is twice
            // the background's 80, so the outline stays more opaque than the fill.
            HighlightBackground = new SolidColorBrush(Color.FromArgb(80, 237, 137, 54));
            HighlightBackground.Freeze();

            HighlightBorder = new SolidColorBrush(Color.FromArgb(160, 237, 137, 54));
            HighlightBorder.Freeze();
        }

        public static Brush AlmostTransparentBrush { get; }
        public static Brush HighlightBackground { get; }
        public static Brush HighlightBorder { get; }
        public static Brush LineContrastBrush { get; }
        public static Brush LineSolidBrush { get; }
    }
}

namespace Dratanor.Oak.UI.Gizmos.Builders
{
    using Dratanor.Library.Geometry;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Highlighting;
    using Dratanor.Oak.Core.Rendering;
    using Dratanor.Oak.Core.Selections.Services;
    using Dratanor.Oak.UI.Behaviors;
    using Dratanor.Oak.UI.Scaling;
    using Dratanor.Elements;
    using Dratanor.Oak.Core;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Dratanor.Oak.Core.DocumentModel;
    using Point = Dratanor.Library.Geometry.Point;

    /// <summary>
    /// Builder for bar elements of tables. It produces a plain RectangularElementGizmo covering the
    /// bar, with no drag-to-reorder, so it needs no page object, UI manager or document hub.
    /// </summary>
    public sealed class BarPlotElementForTableGizmoBuilder : IGizmoArtifactBuilder<BarPlotElementGizmoSource>
    {
        private readonly GraphicShapeSelectionService _graphicShapeSelectionService;
        private readonly BrushSelector _highlightBrushSelector;
        private readonly IPipelineTarget<PageHighlightResult> _highlightManager;
        private readonly IScaleService _scaleService;

        public BarPlotElementForTableGizmoBuilder(
            GraphicShapeSelectionService graphicShapeSelectionService,
            IScaleService scaleService,
            IPipelineTarget<PageHighlightResult> highlightManager,
            BrushSelector highlightBrushSelector
            )
        {
            this._scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            this._highlightManager = highlightManager ?? throw new ArgumentNullException(nameof(highlightManager));
            this._highlightBrushSelector = highlightBrushSelector ?? throw new ArgumentNullException(nameof(highlightBrushSelector));

            this._graphicShapeSelectionService = graphicShapeSelectionService;
        }

        public UIElement? Build(IRenderArtifact artifact, BarPlotElementGizmoSource source, Point offset)
        {
            // Bounds from an IBoundedArtifact are preferred; other artifacts fall back to their
            // draw bounds.
            Rectangle bounds = (artifact as IBoundedArtifact)?.Bounds ?? artifact.GetDrawBounds();

            var gizmo = new RectangularElementGizmo(
                _graphicShapeSelectionService,
                _scaleService,
                source.Identifier,
                _highlightManager,
                _highlightBrushSelector
            )
            {
                Width = bounds.Width,
                Height = bounds.Height,
            };

            // Canvas coordinates are relative to offset: a bar whose bounds start at (120, 60)
            // with an offset of (100, 50) is placed at Left 20, Top 10.
            Canvas.SetTop(gizmo, bounds.Top - offset.Y);
            Canvas.SetLeft(gizmo, bounds.Left - offset.X);
            return gizmo;
        }
    }

    /// <summary>
    /// Builder for bar elements of charts. Each build creates a BarPlotElementGizmo for the same
    /// page object and passes it the gizmo source, which supplies the drag point, drop points and
    /// chart direction.
    /// </summary>
    public sealed class BarPlotElementGizmoBuilder : IGizmoArtifactBuilder<BarPlotElementGizmoSource>
    {
        private readonly DocumentUtilityHub _documentUtilityHub;
        private readonly GraphicShapeSelectionService _graphicShapeSelectionService;
        private readonly BrushSelector _highlightBrushSelector;
        private readonly IPipelineTarget<PageHighlightResult> _highlightManager;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IScaleService _scaleService;
        private readonly IUIManager _uiManager;

        public BarPlotElementGizmoBuilder(
            PageObjectKey pageObjectKey,
            IUIManager uiManager,
            DocumentUtilityHub documentUtilityHub,
            GraphicShapeSelectionService graphicShapeSelectionService,
            IScaleService scaleService,
            IPipelineTarget<PageHighlightResult> highlightManager,
            BrushSelector highlightBrushSelector)
        {
            this._scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            this._highlightManager = highlightManager ?? throw new ArgumentNullException(nameof(highlightManager));
            this._documentUtilityHub = documentUtilityHub ?? throw new ArgumentNullException(nameof(documentUtilityHub));
            this._highlightBrushSelector = highlightBrushSelector ?? throw new ArgumentNullException(nameof(highlightBrushSelector));

            this._graphicShapeSelectionService = graphicShapeSelectionService;
            this._pageObjectKey = pageObjectKey;
            this._uiManager = uiManager;
        }

        /// <summary>
        /// Sizes and places the gizmo exactly as the table builder does; only the gizmo type and
        /// its extra dependencies differ.
        /// </summary>
        public UIElement? Build(IRenderArtifact artifact, BarPlotElementGizmoSource source, Point offset)
        {
            Rectangle bounds = (artifact as IBoundedArtifact)?.Bounds ?? artifact.GetDrawBounds();

            var gizmo = new BarPlotElementGizmo(this._pageObjectKey, this._uiManager, this._documentUtilityHub, this._graphicShapeSelectionService, this._scaleService, source.Identifier, this._highlightManager, this._highlightBrushSelector, source)
            {
                Width = bounds.Width,
                Height = bounds.Height,
            };

            Canvas.SetTop(gizmo, bounds.Top - offset.Y);
            Canvas.SetLeft(gizmo, bounds.Left - offset.X);
            return gizmo;
        }
    }
}
