/*
 * Draws the overlay for one text label on a page object and lets the user edit it or drag it to a
 * new placement. When a drag starts, each placement the provider offers is previewed through the
 * alternate bounds finder to build drop targets in gizmo-local coordinates. Each move picks the
 * target the dragged box overlaps most, or a manual relative placement when none overlaps enough,
 * and completion bakes and executes a placement command. A selected label takes its customization
 * target from the current selection; otherwise the target comes from the annotations on its syntax
 * node path, with Gantt charts on a separate path. Selection, highlight, drag state and cursor
 * together decide what OnRender draws.
 */
using Point = System.Windows.Point;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.UI.WpfControls.Shared;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.WebApi.Models;
using Vector = System.Windows.Vector;

namespace Dratanor.Oak.UI.Gizmos
{
    public partial class LabelGizmo :
        GizmoBase,
        INodeGizmo,
        IEditableGizmo
    {
        /// <summary>
        /// Cleared in the constructor for cell labels; when false, a label without text geometry
        /// gets no fallback box at all.
        /// </summary>
        private readonly bool _allowFullBoundsMode = true;
        /// <summary>
        /// Supplies preview contexts and computes where this label would land under a proposed
        /// change, both for chart plot definitions and for Gantt objects.
        /// </summary>
        private readonly IAlternateBoundsFinder _alternateBoundsFinder;
        /// <summary>
        /// Expected to hold an ImmutableArray of ArrangeResult; any other value, or an array whose
        /// length is not one, disables text-shaped framing.
        /// </summary>
        private readonly object _arrangeData;
        /// <summary>
        /// The gizmo's bounds in the preview's coordinate space; its origin is subtracted from
        /// preview bounds so drop targets are local to this gizmo.
        /// </summary>
        private readonly Rect _bounds;
        private readonly IStatefulCommandHandlerContainer _commands;
        /// <summary>
        /// Holds the license subscription, the four drag event subscriptions and the drag-drop
        /// object itself, so one Dispose releases them all.
        /// </summary>
        private readonly IDisposable _dragDropSubscription;
        private readonly INodeGizmoHighlightState _highlightState;
        private readonly ILabelPlacementProvider _labelPlacementProvider;
        private readonly PageObjectKey _pageObjectKey;
        /// <summary>
        /// Resolved on first use and then reused for the gizmo's lifetime.
        /// </summary>
        private readonly Lazy<PlotKind?> _plotKind;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly INodeGizmoSelectionState _selectionState;
        /// <summary>
        /// Target the current drag would drop onto; while Empty, OnRender draws the free-floating
        /// outline instead of a result rectangle.
        /// </summary>
        private Maybe<ILabelDropTarget> _activeDropTarget;
        private bool _dragging;
        /// <summary>
        /// Offset of the dragged label from its start position, reset to zero at each drag start.
        /// </summary>
        private Vector _dragOffset;
        /// <summary>
        /// Candidates computed at drag start; emptied when a drag completes so the next drag
        /// previews again, but kept after a cancel and reused by the next drag.
        /// </summary>
        private ImmutableArray<ILabelDropTarget> _dropTargets;

        /// <summary>
        /// Wires the selection and highlight states so either change repaints, and hooks the
        /// drag-drop events to the handlers below.
        /// </summary>
        public LabelGizmo(
            PageObjectKey pageObjectKey,
            ISyntaxNodePath nodePath,
            Maybe<ILabelCalculationResult> calculation,
            Rect bounds,
            IScaleService scaleService,
            IStatefulCommandHandlerContainer commands,
            IAlternateBoundsFinder alternateBoundsFinder,
            IInputElementDragDropFactory dragDropFactory,
            object arrangeData,
            LicenseCapabilityService licenseCapabilityService,
            INodeGizmoStateFactory nodeGizmoStateFactory,
            ISelectionPipeline selectionPipeline,
            ILabelPlacementProvider labelPlacementProvider)
            : base(scaleService)
        {
            NodePath = nodePath;

            _arrangeData = arrangeData;
            _selectionPipeline = selectionPipeline;
            _labelPlacementProvider = labelPlacementProvider;

            _bounds = bounds;
            _pageObjectKey = pageObjectKey;
            _dropTargets = ImmutableArray<ILabelDropTarget>.Empty;

            _commands = commands
                        ?? throw new ArgumentNullException(nameof(commands));

            _alternateBoundsFinder = alternateBoundsFinder
                                     ?? throw new ArgumentNullException(nameof(alternateBoundsFinder));

            if (licenseCapabilityService == null)
            {
                throw new ArgumentNullException(nameof(licenseCapabilityService));
            }

            _selectionState = nodeGizmoStateFactory.CreateSelectionState(
                pageObjectKey,
                nodePath,
                OnSelection);

            _highlightState = nodeGizmoStateFactory.CreateHighlightState(
                pageObjectKey,
                nodePath,
                OnHighlight);

            _plotKind = new Lazy<PlotKind?>(GetPlotKind);

            // The tooltip exists only when a calculation result is given; its date callback adds
            // the second argument as days to the first.
            ToolTip = calculation.HasValue
                          ? new CalculationToolTipVM(
                              calculation.Value,
                              (dt, t) => dt.AddDays(t))
                          : null;

            Cursor = Cursors.Arrow;

            // Cell labels never fall back to a box derived from their whole bounds.
            _allowFullBoundsMode = !(nodePath.Current.Annotation is CellLabelAnnotation);

            IInputElementDragDrop dragDrop = dragDropFactory.Create<LabelGizmo>(
                this,
                false,
                true);

            // Each value from the license capability observable enables or disables dragging.
            _dragDropSubscription = StableCompositeDisposable.Create(
                licenseCapabilityService
                    .HasLicenseCapability(LicenseCapability.PageAnnotate)
                    .Subscribe(x => { dragDrop.IsEnabled = x; }),
                dragDrop.Started.Subscribe(DragDropOnStarted),
                dragDrop.Moved.Subscribe(DragDropOnMoved),
                dragDrop.Completed.Subscribe(DragDropOnCompleted),
                dragDrop.Cancelled.Subscribe(DragDropOnCancelled),
                dragDrop);
        }

        public Maybe<ILabelDropTarget> ActiveDropTarget => _activeDropTarget;

        public override string AutomationName => "Label";

        public bool Dragging => _dragging;

        public ImmutableArray<ILabelDropTarget> DropTargets => _dropTargets;

        public ISyntaxNodePath NodePath { get; }

        /// <summary>
        /// One rectangle per laid-out text line, so framing follows the text rather than the
        /// gizmo's full bounds.
        /// </summary>
        private Maybe<GeometryGroup> BoxTextGeometry()
        {
            return TextGeometry((bounds, baseline) => new RectangleGeometry(bounds));
        }

        /// <summary>
        /// Leaves drag mode without changing the document; the cached drop targets stay in place.
        /// </summary>
        private void DragDropOnCancelled(InputElementDragDrop.CancelEvent obj)
        {
            _dragging = false;
            _activeDropTarget = Maybe<ILabelDropTarget>.Empty;

            InvalidateVisual();
        }

        /// <summary>
        /// Applies the chosen placement through a baked command, then resets drag state whatever
        /// the outcome; with no active target nothing is changed.
        /// </summary>
        private void DragDropOnCompleted(InputElementDragDrop.CompleteEvent obj)
        {
            if (_activeDropTarget.HasValue)
            {
                switch (_activeDropTarget.Value)
                {
                    case LabelDropTarget labelDropTarget:
                        IStaticCustomizationTarget target = labelDropTarget.Target.Target;

                        // For an unselected label dropped on a preset placement, a data-point
                        // target is widened to its series and a scatter data-point target to all
                        // scatter point labels; manual placements keep the single-point target.
                        if (!_selectionState.IsSelected && !(labelDropTarget.LabelPlacement is LabelPlacementManualRelative))
                        {
                            switch (target)
                            {
                                case DataPointLabelCustomizationTarget dataPointTarget:

                                    target = new SeriesLabelCustomizationTarget(dataPointTarget.SeriesKey);
                                    break;

                                case ScatterDataPointLabelCustomizationTarget _:

                                    target = new SeriesLabelOfTypeCustomizationTarget(
                                        SeriesLabelType.ScatterPointLabel);

                                    break;
                            }
                        }

                        // The plot definition key travels with the target, so the command
                        // addresses the same plot the preview was computed against.
                        _commands
                            .Bake<SetLabelPlacementCommand>(
                                new SetLabelPlacementCommand(
                                    labelDropTarget.LabelPlacement,
                                    target,
                                    labelDropTarget.Target.PlotDefinitionKey))
                            .Execute();

                        break;

                    case GanttLabelDropTarget ganttLabelDropTarget:

                        // Gantt placements are scoped by this gizmo's page object key rather than
                        // a plot definition key.
                        _commands
                            .Bake<SetGanttLabelPlacementCommand>(
                                new SetGanttLabelPlacementCommand(
                                    ganttLabelDropTarget.LabelPlacement,
                                    ganttLabelDropTarget.Target,
                                    _pageObjectKey))
                            .Execute();

                        break;
                }
            }

            _dragging = false;
            // Clearing the targets makes the next drag start preview placements again against the
            // changed document.
            _dropTargets = ImmutableArray<ILabelDropTarget>.Empty;
            _activeDropTarget = Maybe<ILabelDropTarget>.Empty;

            InvalidateVisual();
        }

        /// <summary>
        /// Preset targets compete by overlap with the dragged box: the overlap must exceed a
        /// quarter of the label's area and the largest wins. For a 40×20 label the area is 800 and
        /// the threshold 200, so a target overlapping 10×20 (200) is rejected and one overlapping
        /// 15×20 (300) is accepted.
        /// </summary>
        private void DragDropOnMoved(InputElementDragDrop.MoveEvent moveEvent)
        {
            _dragOffset = moveEvent.Offset;

            // Same local coordinates as the drop target bounds, moved by the drag offset.
            var draggerLabel = new Rect(_dragOffset.X, _dragOffset.Y, ActualWidth, ActualHeight);

            double threshold = draggerLabel.CalculateArea() * 0.25;

            _activeDropTarget = _dropTargets
                .Where(x => !(x.LabelPlacement is LabelPlacementManualRelative))
                .Select(x => (area: x.Bounds.Intersection(draggerLabel).CalculateArea(), dropTarget: x))
                .Where(x => x.area > threshold)
                .OrderByDescending(x => x.area)
                .Select(x => x.dropTarget)
                .MaybeFirst();

            // With no preset target close enough, the first manual relative target, if any, is
            // rebuilt as a fresh target sitting exactly at the drag offset.
            if (!_activeDropTarget.HasValue)
            {
                Maybe<ILabelDropTarget> manualMaybe = _dropTargets.Where(x => x.LabelPlacement is LabelPlacementManualRelative)
                    .MaybeFirst();

                if (manualMaybe.HasValue)
                {
                    Rect recalcBounds = manualMaybe.Value.Bounds;
                    // The offset moves the manual target's top-left onto the drag offset and
                    // doubles as the relative placement vector: a manual target at (5,3) with a
                    // drag offset of (30,10) gives an offset of (25,7) and a rebuilt box whose
                    // top-left is (30,10).
                    Vector offset = -(Vector) recalcBounds.TopLeft + _dragOffset;

                    recalcBounds.Offset(offset);

                    // The rebuilt target keeps the original target kind, so completion sends the
                    // matching command.
                    switch (manualMaybe.Value)
                    {
                        case LabelDropTarget labelTarget:

                            _activeDropTarget = new LabelDropTarget(
                                recalcBounds,
                                labelTarget.Target,
                                new LabelPlacementManualRelative(
                                    new Dratanor.Library.Geometry.Vector(offset.X, offset.Y)));
                            break;

                        case GanttLabelDropTarget ganttTarget:

                            _activeDropTarget = new GanttLabelDropTarget(
                                recalcBounds,
                                ganttTarget.Target,
                                new LabelPlacementManualRelative(
                                    new Dratanor.Library.Geometry.Vector(offset.X, offset.Y)));
                            break;
                    }
                }
            }

            InvalidateVisual();
        }

        /// <summary>
        /// Labels with no possible placements never enter drag mode.
        /// </summary>
        private void DragDropOnStarted(InputElementDragDrop.StartEvent obj)
        {
            if (!IsMovable())
            {
                return;
            }

            _dragging = true;
            _dragOffset = default;

            // Targets are previewed only when none are cached, which holds after every completed
            // drag.
            if (_dropTargets.IsEmpty)
            {
                // Gantt labels are previewed against their Gantt object; any other plot kind,
                // including none, against a plot definition.
                if (_plotKind.Value == PlotKind.Gantt)
                {
                    _dropTargets = GetPossibleGanttPositions();
                }
                else
                {
                    _dropTargets = GetPossiblePositions();
                }
            }

            Cursor = CustomCursors.ClosedHand;
            _activeDropTarget = Maybe<ILabelDropTarget>.Empty;
        }

        /// <summary>
        /// Gives a usable box when a label has no text geometry. A height above 12 or below 1
        /// becomes a 12-high strip centred vertically, and a width below 1 becomes 12 wide centred
        /// horizontally. For top 0 and height 30, y is 0 + 15 − 6 = 9 with height 12; a height of 8
        /// is kept.
        /// </summary>
        private static Rect FallbackHighlightBox(ref Rect bounds)
        {
            double x = bounds.Left;
            double y = bounds.Top;
            double width = bounds.Width;
            double height = bounds.Height;

            if (bounds.Height > 12 || bounds.Height < 1)
            {
                y = bounds.Top + bounds.Height / 2 - 6;
                height = 12;
            }

            if (bounds.Width < 1)
            {
                x = bounds.Left + bounds.Width / 2 - 6;
                width = 12;
            }

            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// Null unless the arrange data is an ImmutableArray of ArrangeResult with exactly one
        /// entry; zero or several entries also give null.
        /// </summary>
        private ArrangeResult GetArrangeResult()
        {
            if (_arrangeData is not ImmutableArray<ArrangeResult> array)
            {
                return null;
            }

            if (array.Length != 1)
            {
                return null;
            }

            return array[0];
        }

        /// <summary>
        /// A selected label takes its target from the Gantt selection in the pipeline's last
        /// result; an unselected milestone label targets its closest milestone by key. Anything
        /// else, including a selected label with no Gantt selection result, yields Empty.
        /// </summary>
        private Maybe<IStaticCustomizationTarget> GetGanttTarget()
        {
            if (_selectionState == null)
            {
                return Maybe<IStaticCustomizationTarget>.Empty;
            }

            if (_selectionState.IsSelected)
            {
                GanttObjectSelectionResult selectionResult =
                    _selectionPipeline.LastResult.FindPageObjectResult<GanttObjectSelectionResult>(_pageObjectKey);

                if (selectionResult != null)
                {
                    return StaticCustomizationTarget.FromSelection(
                        selectionResult.GanttObjectSelection);
                }
            }
            else if (NodePath.Current.Annotation is GanttMilestoneLabelAnnotation)
            {
                Maybe<GanttMilestoneAnnotation> maybeGanttMilestone = NodePath
                    .GetClosestAnnotationOfType<GanttMilestoneAnnotation>();

                if (!maybeGanttMilestone.HasValue)
                {
                    return Maybe<IStaticCustomizationTarget>.Empty;
                }

                return new GanttMilestoneLabelCustomizationTarget(maybeGanttMilestone.Value.MilestoneKey);
            }

            return Maybe<IStaticCustomizationTarget>.Empty;
        }

        /// <summary>
        /// Prefers the nearest plot annotation's kind and falls back to the nearest plot cross
        /// annotation; null when neither is on the path.
        /// </summary>
        private PlotKind? GetPlotKind()
        {
            PlotKind? result = NodePath
                .GetClosestAnnotationOfType<IPlotSyntaxAnnotation>()
                .PipeNullable(x => x.PlotKind);

            if (!result.HasValue)
            {
                result = NodePath
                   .GetClosestAnnotationOfType<PlotCrossAnnotation>()
                   .PipeNullable(x => x.PlotKind);
            }

            return result;
        }

        /// <summary>
        /// Each possible placement is wrapped as a Gantt placement process inside a change to this
        /// page object and previewed to see where this node ends up; placements whose preview does
        /// not find the node are dropped. The work runs through PLINQ, so the finder is called from
        /// several threads and the array order need not follow the provider's order.
        /// </summary>
        private ImmutableArray<ILabelDropTarget> GetPossibleGanttPositions()
        {
            Maybe<IStaticCustomizationTarget> maybeTarget = GetGanttTarget();

            if (!maybeTarget.HasValue)
            {
                return ImmutableArray<ILabelDropTarget>.Empty;
            }

            IStaticCustomizationTarget target = maybeTarget.Value;

            Maybe<GanttPreviewContext> context = _alternateBoundsFinder.GetContext();

            if (!context.HasValue)
            {
                return ImmutableArray<ILabelDropTarget>.Empty;
            }

            return _labelPlacementProvider.GetPossibleLabelPlacements(
                    NodePath,
                    _plotKind.Value,
                    _pageObjectKey)
                .AsParallel()
                .Select(labelPlacement =>
                {
                    var setLabelPlacementProcess = new SetGanttLabelPlacementProcess(
                        labelPlacement,
                        target);

                    var setCollectionProcess = new ChangePageObjectProcess<GanttObject>(
                        _pageObjectKey,
                        setLabelPlacementProcess);

                    Rect? maybePreview = _alternateBoundsFinder.Preview(
                        context.Value,
                        setCollectionProcess,
                        x => x.NodePathIsSame(NodePath));

                    if (!maybePreview.HasValue)
                    {
                        return null;
                    }

                    Rect previewBounds = maybePreview.Value;
                    // Subtracting the gizmo origin makes preview bounds local to this gizmo, as
                    // the drag box and OnRender expect.
                    previewBounds.Offset(-_bounds.X, -_bounds.Y);

                    return new GanttLabelDropTarget(
                        previewBounds,
                        target,
                        labelPlacement);
                })
                .Where(x => x != null)
                .Select(x => x)
                .ToImmutableArray<ILabelDropTarget>();
        }

        /// <summary>
        /// Same preview scheme as the Gantt version, but each placement becomes a label placement
        /// change on the target's plot definition; Empty when no target or no preview context is
        /// found.
        /// </summary>
        private ImmutableArray<ILabelDropTarget> GetPossiblePositions()
        {
            Maybe<StaticCustomizationPlotTarget> maybeTarget = GetTarget();

            if (!maybeTarget.HasValue)
            {
                return ImmutableArray<ILabelDropTarget>.Empty;
            }

            StaticCustomizationPlotTarget target = maybeTarget.Value;

            Maybe<PlotDefinitionPreviewContext> context = _alternateBoundsFinder.GetContext(target.PlotDefinitionKey);

            if (!context.HasValue)
            {
                return ImmutableArray<ILabelDropTarget>.Empty;
            }

            if (_plotKind.Value.HasValue && target.Target is AllSeriesLabelCustomizationTarget)
            {
                //Narrow All-Series-target to PlotKind-target to reduce amount of Labels. This has no influence on generated styling.
                target = new StaticCustomizationPlotTarget(
                    target.PlotDefinitionKey,
                    SeriesLabelsWithPlotKindCustomizationTarget.Create(_plotKind.Value.Value));
            }

            return _labelPlacementProvider.GetPossibleLabelPlacements(
                    NodePath,
                    _plotKind.Value,
                    _pageObjectKey)
                .AsParallel()
                .Select(labelPlacement =>
                {
                    var setLabelPlacementProcess = new SetLabelPlacementProcess(
                        labelPlacement,
                        target.Target);

                    var setCollectionProcess = new ChangePlotDefinitionProcess(
                        target.PlotDefinitionKey,
                        setLabelPlacementProcess);

                    Rect? maybePreview = _alternateBoundsFinder.Preview(
                        context.Value,
                        setCollectionProcess,
                        x => x.NodePathIsSame(NodePath));

                    if (!maybePreview.HasValue)
                    {
                        return null;
                    }

                    Rect previewBounds = maybePreview.Value;
                    previewBounds.Offset(-_bounds.X, -_bounds.Y);

                    return new LabelDropTarget(
                        previewBounds,
                        target,
                        labelPlacement);
                })
                .Where(x => x != null)
                .Select(x => x)
                .ToImmutableArray<ILabelDropTarget>();
        }

        /// <summary>
        /// A selected label defers to the current selection; otherwise the annotation must come
        /// from a plot definition producer, and its type decides how narrow the target is.
        /// </summary>
        private Maybe<StaticCustomizationPlotTarget> GetTarget()
        {
            if (_selectionState == null)
            {
                return Maybe<StaticCustomizationPlotTarget>.Empty;
            }

            if (_selectionState.IsSelected)
            {
                var provider = new CustomizationPlotTargetProvider(_selectionPipeline);

                return provider.GetTarget(_pageObjectKey, NodePath.Current.Annotation);
            }

            if (!(NodePath.Current.Annotation.Producer is PlotDefinitionProducer producer))
            {
                return Maybe<StaticCustomizationPlotTarget>.Empty;
            }

            switch (NodePath.Current.Annotation)
            {
                case SeriesLabelAnnotation seriesLabel:

                    // Scatter point and series labels target one point when the surrounding
                    // annotations identify it; if not, or for other label types, the break leads
                    // to the plot-kind-wide target below. Gantt scheduled duration labels target
                    // all labels of that type.
                    switch (seriesLabel.Type)
                    {
                        case SeriesLabelType.GanttScheduledDurationAnnotationAnnotation:

                            return new StaticCustomizationPlotTarget(
                                producer.PlotDefinitionKey,
                                new SeriesLabelOfTypeCustomizationTarget(
                                    SeriesLabelType.GanttScheduledDurationAnnotationAnnotation));

                        case SeriesLabelType.ScatterPointLabel:

                            Maybe<ScatterDataPointAnnotation> maybeScatterDataPointAnnotation =
                                NodePath.GetClosestAnnotationOfType<ScatterDataPointAnnotation>();

                            Maybe<PlotSeriesAnnotation> maybePlotSeriesAnnotation =
                                NodePath.GetClosestAnnotationOfType<PlotSeriesAnnotation>();

                            if (maybeScatterDataPointAnnotation.HasValue && maybePlotSeriesAnnotation.HasValue)
                            {
                                return new StaticCustomizationPlotTarget(
                                    producer.PlotDefinitionKey,
                                    new ScatterDataPointLabelCustomizationTarget(
                                        maybePlotSeriesAnnotation.Value.Key,
                                        maybeScatterDataPointAnnotation.Value.DataPointKey,
                                        SeriesLabelType.ScatterPointLabel));
                            }

                            break;

                        case SeriesLabelType.SeriesLabel:

                            Maybe<PlotSeriesAnnotation> maybeSeriesAnnotation =
                                NodePath.GetClosestAnnotationOfType<PlotSeriesAnnotation>();

                            // Together with the series key, the category key identifies one data
                            // point.
                            StructureDimensionKey? maybePlotCategoryKey = NodePath.GetPlotCategoryKey();

                            if (maybeSeriesAnnotation.HasValue && maybePlotCategoryKey.HasValue)
                            {
                                return new StaticCustomizationPlotTarget(
                                    producer.PlotDefinitionKey,
                                    new DataPointLabelCustomizationTarget(
                                        maybeSeriesAnnotation.Value.Key,
                                        maybePlotCategoryKey.Value,
                                        SeriesLabelType.SeriesLabel));
                            }

                            break;
                    }

                    // Shared fallback for series labels not pinned to a point: all series labels
                    // of the nearest plot's kind, or Empty without a plot annotation.
                    Maybe<IPlotSyntaxAnnotation> maybePlotAnnotation =
                        NodePath.GetClosestAnnotationOfType<IPlotSyntaxAnnotation>();

                    if (!maybePlotAnnotation.HasValue)
                    {
                        return Maybe<StaticCustomizationPlotTarget>.Empty;
                    }

                    return new StaticCustomizationPlotTarget(
                        producer.PlotDefinitionKey,
                        SeriesLabelsWithPlotKindCustomizationTarget.Create(maybePlotAnnotation.Value.PlotKind));

                case AuxiliaryLabelAnnotation auxLabelAnnotation:

                    Maybe<IAuxiliarySyntaxAnnotation> maybeAuxAnnotation = NodePath
                        .GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>();

                    if (!maybeAuxAnnotation.HasValue)
                    {
                        return Maybe<StaticCustomizationPlotTarget>.Empty;
                    }

                    return new StaticCustomizationPlotTarget(
                        producer.PlotDefinitionKey,
                        new SingleAuxiliaryLabelCustomizationTarget(
                            maybeAuxAnnotation.Value.AuxiliaryKey));

                // The axis kind comes from the direct parent: a value axis targets its own title
                // by key, a category axis the single category axis title, any other parent gives
                // Empty, and no parent falls through to Empty.
                case AxisTitleLabelAnnotation axisTitleLabel:

                    if (NodePath.Parent.HasValue)
                    {
                        switch (NodePath.Parent.Value.Current.Annotation)
                        {
                            case ValueAxisAnnotation valueAxis:

                                return new StaticCustomizationPlotTarget(
                                    producer.PlotDefinitionKey,
                                    new ValueAxisTitleLabelCustomizationTarget(
                                        valueAxis.ValueAxisKey));

                            case CategoryAxisAnnotation _:

                                return new StaticCustomizationPlotTarget(
                                    producer.PlotDefinitionKey,
                                    new CategoryAxisTitleCustomizationTarget());
                        }

                        return Maybe<StaticCustomizationPlotTarget>.Empty;
                    }

                    break;
            }

            return Maybe<StaticCustomizationPlotTarget>.Empty;
        }

        /// <summary>
        /// These annotation types get an I-beam over the gizmo, which is what IsReadyForEdit
        /// checks.
        /// </summary>
        private bool IsEditable()
        {
            switch (NodePath.Current.Annotation)
            {
                case AxisTitleLabelAnnotation _:

                case GanttProcessLabelAnnotation _:

                case GanttMilestoneLabelAnnotation _:

                case GanttCellLabelAnnotation _:

                case AgendaLabelSyntaxAnnotation _:

                case GanttBracketLabelAnnotation _:

                case CellLabelAnnotation _:
                case GraphicsLabelAnnotation _:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Asks the provider on every call, including cursor updates and each render; any non-empty
        /// placement list makes the label draggable.
        /// </summary>
        private bool IsMovable()
        {
            ImmutableArray<ILabelPlacement> labelPlacements = _labelPlacementProvider.GetPossibleLabelPlacements(
                NodePath,
                _plotKind.Value,
                _pageObjectKey);

            return labelPlacements.Any();
        }

        /// <summary>
        /// Both state callbacks only repaint; OnRender reads the current state itself.
        /// </summary>
        private void OnHighlight()
        {
            InvalidateVisual();
        }

        private void OnSelection(bool selected)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// One geometry per laid-out line, in text layout coordinates: lines stack within a block
        /// by their heights, blocks are separated by their height plus paragraph spacing, and each
        /// line's x comes from the block's alignment within the layout width. Null results from the
        /// callback are left out; Empty without a single arrange result or with empty text flow
        /// data.
        /// </summary>
        private Maybe<GeometryGroup> TextGeometry(Func<Rect, double, Geometry> lineTransformation)
        {
            ArrangeResult arrangeResult = GetArrangeResult();

            if (arrangeResult?.Data is Dratanor.Elements.Controls.TextFlow.ArrangeResult data && !data.IsEmpty)
            {
                var geometry = new GeometryGroup();

                // Without a TextFlow element no transform is set and the geometry stays in
                // unrotated layout coordinates.
                if (arrangeResult.Element is Dratanor.Elements.TextFlow textFlow)
                {
                    // Prepended steps apply to each point in reverse order: the layout centre
                    // moves to the origin, the point rotates by the text flow's rotation, then
                    // moves to the centre of the actual bounds, so rotated text is framed by
                    // rotated line boxes around the same centre.
                    Matrix matrix = Matrix.Identity;

                    matrix.TranslatePrepend(
                        arrangeResult.ActualBounds.X + arrangeResult.ActualBounds.Width / 2,
                        arrangeResult.ActualBounds.Y + arrangeResult.ActualBounds.Height / 2);

                    matrix.RotatePrepend(textFlow.Rotation);

                    matrix.TranslatePrepend(
                        -data.LayoutSize.Width / 2,
                        -data.LayoutSize.Height / 2);

                    geometry.Transform = new MatrixTransform(matrix);
                }

                double y = 0;

                foreach (var block in data.Blocks)
                {
                    double startY = y;

                    foreach (var line in block.Lines)
                    {
                        double x = block.GetLineStartingPoint(line, data.LayoutSize.Width);

                        var lineBounds = new Rect(x, startY, line.Width, line.Height);

                        Geometry result = lineTransformation(lineBounds, line.Baseline);

                        if (result != null)
                        {
                            geometry.Children.Add(result);
                        }

                        startY += line.Height;
                    }

                    y += block.Height + block.ParagraphSpacing;
                }

                return geometry;
            }

            return Maybe<GeometryGroup>.Empty;
        }

        /// <summary>
        /// Strip per line two hairlines thick, one unit wider on each side, with a third of it
        /// above the baseline; with a hairline of 1 it runs from baseline − 0.67 to baseline +
        /// 1.33.
        /// </summary>
        private Maybe<GeometryGroup> UnderlineTextGeometry()
        {
            double thickness = ScaleService.Hairline * 2;
            return TextGeometry((bounds, baseline) => new RectangleGeometry(
                new Rect(bounds.X - 1,
                    bounds.Y + baseline - thickness / 3,
                    bounds.Width + 2,
                    thickness)));
        }

        /// <summary>
        /// Auxiliary labels keep rectangle framing over the whole bounds instead of text-shaped
        /// framing.
        /// </summary>
        private bool UseLegacyFraming()
        {
            switch (NodePath.Current.Annotation)
            {
                case AuxiliaryLabelAnnotation _:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Editable labels show an I-beam anywhere inside the gizmo; otherwise movable labels show
        /// a closed hand while dragging or with the left button down and an open hand when
        /// hovering; anything else shows the arrow.
        /// </summary>
        protected Cursor GetCursorFromPosition(Point position, MouseButtonState leftButton)
        {
            if (IsEditable())
            {
                var bounds = new Rect(0, 0, ActualWidth, ActualHeight);

                if (bounds.Contains(position))
                {
                    return Cursors.IBeam;
                }
            }

            if (IsMovable())
            {
                if (_dragging || leftButton == MouseButtonState.Pressed)
                {
                    return CustomCursors.ClosedHand;
                }

                return CustomCursors.OpenHand;
            }

            return Cursors.Arrow;
        }

        /// <summary>
        /// Reflects the cursor last set by a mouse handler, so it depends on the most recent
        /// pointer position, not on the label type alone.
        /// </summary>
        public bool IsReadyForEdit()
        {
            return Cursor == Cursors.IBeam;
        }

        /// <summary>
        /// Disposing the subscription container also disposes the drag-drop object it holds.
        /// </summary>
        protected override void OnDisposed()
        {
            _dragDropSubscription.Dispose();
            _selectionState.Dispose();
            _highlightState.Dispose();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            Point position = e.GetPosition(this);
            Cursor = GetCursorFromPosition(position, e.LeftButton);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            Point position = e.GetPosition(this);
            Cursor = GetCursorFromPosition(position, e.LeftButton);
        }

        /// <summary>
        /// While dragging, the closed-hand cursor set at drag start stays instead of being
        /// recomputed.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragging)
            {
                return;
            }

            Point position = e.GetPosition(this);
            Cursor = GetCursorFromPosition(position, e.LeftButton);
        }

        /// <summary>
        /// While dragging, only drag feedback is drawn and normal framing is skipped; otherwise
        /// framing depends on the framing mode, and highlight takes precedence over selection.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext, Rect bounds)
        {
            if (_dragging)
            {
                if (!_activeDropTarget.HasValue)
                {
                    // Without an active target the outline follows the pointer; with one, the
                    // target rectangle shows the result instead.
                    Rect dragBounds = bounds;
                    dragBounds.Offset(_dragOffset);

                    drawingContext.DrawGizmoSelectionRectangleNoDots(dragBounds, ScaleService.Hairline);
                }

                // Pixel snapping
                Vector diff = new Point(0.5, 0.5) - bounds.TopLeft;

                foreach (ILabelDropTarget dropTarget in _dropTargets)
                {
                    switch (dropTarget.LabelPlacement)
                    {
                        // Manual targets have no fixed position, so one is drawn only as the
                        // active target rebuilt at the drag offset.
                        case LabelPlacementManualRelative _:

                            if (_activeDropTarget.HasValue && _activeDropTarget.Value
                                .LabelPlacement is LabelPlacementManualRelative)
                            {
                                Rect dropBounds = _activeDropTarget.Value.Bounds;
                                dropBounds.Offset(diff);

                                drawingContext.DrawGizmoActiveDropRectangle(dropBounds, ScaleService.Hairline);
                            }
                            break;

                        default:

                            Rect innerBounds = dropTarget.Bounds;
                            innerBounds.Offset(diff);

                            // Interface equality here is by reference, matching the instance
                            // DragDropOnMoved picked from the cached array.
                            if (_activeDropTarget.HasValue && _activeDropTarget.Value == dropTarget)
                            {
                                drawingContext.DrawGizmoActiveDropRectangle(innerBounds, ScaleService.Hairline);
                            }
                            else
                            {
                                drawingContext.DrawGizmoDropRectangle(innerBounds, ScaleService.Hairline);
                            }
                            break;
                    }
                }

                return;
            }

            if (UseLegacyFraming())
            {
                drawingContext.DrawTransparentBackgroundRectangle(bounds, ScaleService.Hairline);
            }
            else
            {
                // A transparent fill draws nothing visible but makes the line boxes hit-testable,
                // clipped to the gizmo bounds.
                Maybe<GeometryGroup> maybeBoxTextGeometry = BoxTextGeometry();

                if (maybeBoxTextGeometry.HasValue)
                {
                    drawingContext.PushClip(new RectangleGeometry(bounds));
                    drawingContext.DrawGeometry(Brushes.Transparent, null, maybeBoxTextGeometry.Value);
                    drawingContext.Pop();
                }
                else if (_allowFullBoundsMode)
                {
                    // No text geometry: a box derived from the bounds is drawn unless this is a
                    // cell label.
                    Rect highlightBounds = FallbackHighlightBox(ref bounds);
                    drawingContext.DrawTransparentBackgroundRectangle(highlightBounds, ScaleService.Hairline);
                }
            }

            if (_highlightState.IsHighlighted)
            {
                if (UseLegacyFraming())
                {
                    drawingContext.DrawGizmoHighlightRectangle(bounds, ScaleService.Hairline);
                }
                else
                {
                    Maybe<GeometryGroup> maybeUnderlineTextGeometry = UnderlineTextGeometry();

                    if (maybeUnderlineTextGeometry.HasValue)
                    {
                        // Guidelines on each strip's top and bottom snap the underline edges to
                        // device pixels.
                        double[] snaps = maybeUnderlineTextGeometry.Value.Children
                            .OfType<RectangleGeometry>()
                            .SelectMany(x => new[] {x.Bounds.Top, x.Bounds.Bottom})
                            .ToArray();

                        drawingContext.PushGuidelineSet(new GuidelineSet(new double[0], snaps));

                        drawingContext.DrawGeometry(
                            GizmoBrushes.HighlightOutline,
                            null,
                            maybeUnderlineTextGeometry.Value);

                        drawingContext.Pop();
                    }
                    else if (_allowFullBoundsMode)
                    {
                        Rect highlightBounds = FallbackHighlightBox(ref bounds);
                        drawingContext.DrawGizmoHighlightRectangle(highlightBounds, ScaleService.Hairline);
                    }
                }

                // The move handle sits at the bottom-right corner in the highlight colour.
                if (IsMovable())
                {
                    drawingContext.DrawGizmoMoveHandle(
                        bounds.BottomRight,
                        GizmoBrushes.HighlightOutline,
                        ScaleService.Hairline);
                }
            }
            else if (_selectionState.IsSelected)
            {
                // Selected but not highlighted: a plain selection outline, plus the move handle in
                // the selection colour when movable.
                drawingContext.DrawGizmoSelectionRectangleNoDots(
                    bounds,
                    ScaleService.Hairline);

                if (IsMovable())
                {
                    drawingContext.DrawGizmoMoveHandle(
                        bounds.BottomRight,
                        GizmoBrushes.SelectionOutline,
                        ScaleService.Hairline);
                }
            }
        }

        /// <summary>
        /// Returns null when the page object has no chart selection result or the selection
        /// converts to no target.
        /// </summary>
        public sealed class CustomizationPlotTargetProvider : ICustomizationPlotTargetProvider
        {
            private readonly ISelectionPipeline _selectionPipeline;

            public CustomizationPlotTargetProvider(ISelectionPipeline selectionPipeline)
            {
                _selectionPipeline = selectionPipeline;
            }

            /// <summary>
            /// Keeps only series-label-of-type selections matching the dragged label's type; a
            /// composite holding scatter point and series label type selections, dragged from a
            /// series label, keeps just the series label one.
            /// </summary>
            private CompositeLabelSelection ResolveSelection(
                CompositeLabelSelection labelSelection,
                SeriesLabelAnnotation dragged)
            {
                var seriesTypeSelections = labelSelection
                    .Selections.OfType<SeriesLabelOfTypeSelection>()
                    .Where(x => x.Type == dragged.Type)
                    .ToImmutableArray<ILabelSelection>();

                var selection = new CompositeLabelSelection(seriesTypeSelections);

                return selection;
            }

            public StaticCustomizationPlotTarget GetTarget(
                PageObjectKey pageObjectKey,
                ISyntaxNodeAnnotation dragged)
            {
                ChartObjectSelectionResult chartSelectionResult =
                    _selectionPipeline.LastResult.FindPageObjectResult<ChartObjectSelectionResult>(pageObjectKey);

                if (chartSelectionResult == null)
                {
                    return null;
                }

                PlotDefinitionKey plotDefinitionKey = chartSelectionResult.ChartObjectSelection.PlotSelection.PlotDefinitionKey;
                ILabelSelection labelSelection = chartSelectionResult.ChartObjectSelection.PlotSelection.LabelSelection;

                switch (labelSelection)
                {
                    // A missing plot definition uses the selection as is; a pie plot narrows it to
                    // the dragged label's type and gives null for non-series-label drags; other
                    // plot kinds fall through to the general conversion.
                    case CompositeLabelSelection compositeLabelSelection:

                        // Only the chart result's first plot definition is consulted.
                        IPlotDefinition plotDefinition = chartSelectionResult.ChartObjectResult
                            .PlotDefinitions.FirstOrDefault()?.PlotDefinition;

                        if (plotDefinition == null)
                        {
                            switch (StaticCustomizationTarget.FromSelection(plotDefinitionKey, labelSelection))
                            {
                                case Maybe<StaticCustomizationPlotTarget> maybe when maybe.HasValue:
                                    return maybe.Value;
                                default:
                                    return null;
                            }
                        }

                        switch (plotDefinition)
                        {
                            case PiePlotDefinition _:

                                SeriesLabelAnnotation dragLabel = dragged as SeriesLabelAnnotation;

                                if (dragLabel == null)
                                {
                                    return null;
                                }

                                CompositeLabelSelection resolved = ResolveSelection(
                                    compositeLabelSelection,
                                    dragLabel);

                                switch (StaticCustomizationTarget.FromSelection(plotDefinitionKey, resolved))
                                {
                                    case Maybe<StaticCustomizationPlotTarget> maybe when maybe.HasValue:
                                        return maybe.Value;
                                    default:
                                        return null;
                                }
                        }

                        break;
                }

                switch (StaticCustomizationTarget.FromSelection(plotDefinitionKey, labelSelection))
                {
                    case Maybe<StaticCustomizationPlotTarget> maybe when maybe.HasValue:
                        return maybe.Value;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Drop target for a Gantt label; Bounds are gizmo-local and the page object key comes from
        /// the gizmo when the command runs.
        /// </summary>
        public class GanttLabelDropTarget : ILabelDropTarget
        {
            public GanttLabelDropTarget(
                Rect bounds,
                IStaticCustomizationTarget target,
                ILabelPlacement labelPlacement)
            {
                Bounds = bounds;
                Target = target;
                LabelPlacement = labelPlacement;
            }

            public Rect Bounds { get; }

            public ILabelPlacement LabelPlacement { get; }

            public IStaticCustomizationTarget Target { get; }
        }

        /// <summary>
        /// Drop target for a chart label, carrying the plot definition key with its target so
        /// completion addresses the right plot.
        /// </summary>
        public class LabelDropTarget : ILabelDropTarget
        {
            public LabelDropTarget(
                Rect bounds,
                StaticCustomizationPlotTarget target,
                ILabelPlacement labelPlacement)
            {
                Bounds = bounds;
                Target = target;
                LabelPlacement = labelPlacement;
            }

            public Rect Bounds { get; }

            public ILabelPlacement LabelPlacement { get; }

            public StaticCustomizationPlotTarget Target { get; }
        }
    }
}
