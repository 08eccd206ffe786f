using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.PowerPoint.Augmentation;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The objects of the active slide, native shapes and page objects, and which of them are
    /// selected: in the host's window, in the add-in's selection, or both. The window binder loads
    /// it with the slide's shapes and page object binders; the slide tools act on its selection.
    /// An object moved, resized or restacked in the host changes it, so the overlay follows.
    /// </summary>
    public sealed class SlideInterfaceModel : ISlideInterfaceModel, ISlideInterfaceSource
    {
        private readonly IConfiguration _configuration;
        private readonly IDocumentWindow _documentWindow;
        private readonly LicenseCapabilityEvaluator _gruntToolsCapabilityEvaluator;
        private readonly List<ISlideObject> _objects = new List<ISlideObject>();
        private readonly Subject<bool> _changed = new Subject<bool>();
        private readonly Subject<bool> _resetted = new Subject<bool>();
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IDisposable _selectionSubscription;
        private EventListener _listener;
        private SlideSelectionModel _selections = SlideSelectionModel.Empty;
        private bool _smartSelectionDisabled;

        public SlideInterfaceModel(IDocumentWindow documentWindow, ISelectionPipeline selectionPipeline, IConfiguration configuration, LicenseCapabilityEvaluator gruntToolsCapabilityEvaluator)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _gruntToolsCapabilityEvaluator = gruntToolsCapabilityEvaluator ?? throw new ArgumentNullException(nameof(gruntToolsCapabilityEvaluator));

            _listener.SubscribeWeak<IDocumentWindow, DataEventArgs<ISelection>>(_documentWindow.SelectionChanged, (s, e) => UpdateSelections());
            _selectionSubscription = _selectionPipeline.Subscribe(_ => UpdateSelections());
        }

        public IObservable<bool> Changed => _changed.AsObservable();

        public PageSettings PageSettings { get; private set; }

        public IObservable<bool> Resetted => _resetted.AsObservable();

        public ISlideSelectionModel Selections => _selections;

        public void AddNativeShape(IObject nativeShape)
        {
            // A shape that shows a page object is already here as that page object.
            if (_objects.Any(x => x.Shape.Id == nativeShape.Id))
                return;

            var slideObject = new NativeShapeSlideObject(nativeShape);
            _objects.Add(slideObject);
            Follow(slideObject);
            UpdateSelections();
        }

        public void AddPageObject(IPageObjectBinder pageObjectBinder)
        {
            var index = _objects.FindIndex(x => x.Shape.Id == pageObjectBinder.Shape.Id);
            var shape = index >= 0
                ? _objects[index].Shape
                : _documentWindow.ActiveSlide?.Shapes.FirstOrDefault(x => x.Id == pageObjectBinder.Shape.Id);
            if (shape == null)
                return;

            var pageObject = new PageObjectSlideObject(pageObjectBinder, shape);
            if (index >= 0)
            {
                Unfollow(_objects[index]);
                _objects[index] = pageObject;
            }
            else
                _objects.Add(pageObject);
            Follow(pageObject);
            UpdateSelections();
        }

        public void DisableSmartSelectionForCurrentSelection()
        {
            _smartSelectionDisabled = true;
        }

        public void Dispose()
        {
            _selectionSubscription.Dispose();
            _listener.Unsubscribe<IDocumentWindow, DataEventArgs<ISelection>>(_documentWindow.SelectionChanged, (s, e) => UpdateSelections());
        }

        public BoundsModel GetBoundsModel()
        {
            return new BoundsModel(_selections.Objects.ToBoundsRepresentation(_configuration), _selections.ReferenceObject.ToBoundsElement(_configuration));
        }

        public IEnumerator<ISlideObject> GetEnumerator() => _objects.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// The lines along which two or more selected objects share an edge or a centre, each
        /// drawn across the objects that share it.
        /// </summary>
        public ImmutableArray<IGuideline> Guidelines()
        {
            var boxes = _selections.Objects.Select(x => x.BoundingBox).ToImmutableArray();
            var vertical = boxes
                .SelectMany(b => new[] { (At: b.Left, Box: b), (At: b.Left + b.Width / 2, Box: b), (At: b.Right, Box: b) })
                .GroupBy(x => Math.Round(x.At, 2))
                .Where(g => g.Select(x => x.Box).Distinct().Count() > 1)
                .Select(g => (IGuideline)new VerticalGuideline(g.Key, g.Min(x => x.Box.Top), g.Max(x => x.Box.Bottom)));
            var horizontal = boxes
                .SelectMany(b => new[] { (At: b.Top, Box: b), (At: b.Top + b.Height / 2, Box: b), (At: b.Bottom, Box: b) })
                .GroupBy(x => Math.Round(x.At, 2))
                .Where(g => g.Select(x => x.Box).Distinct().Count() > 1)
                .Select(g => (IGuideline)new HorizontalGuideline(g.Key, g.Min(x => x.Box.Left), g.Max(x => x.Box.Right)));
            return vertical.Concat(horizontal).ToImmutableArray();
        }

        /// <summary>
        /// Smart selection serves licensed slide tools, until the user turns it off for the
        /// selection at hand.
        /// </summary>
        public bool IsSmartSelectionActive() => !_smartSelectionDisabled && _gruntToolsCapabilityEvaluator.CanExecute();

        public void MoveToNextReferenceObject() => MoveReferenceObject(1);

        public void MoveToPreviousReferenceObject() => MoveReferenceObject(-1);

        public void RemoveNativeShape(IObject nativeShape)
        {
            var removed = _objects.OfType<NativeShapeSlideObject>().Where(x => x.Shape == nativeShape).ToList();
            foreach (var slideObject in removed)
            {
                slideObject.MarkAsDeleted();
                Unfollow(slideObject);
                _objects.Remove(slideObject);
            }
            if (removed.Count > 0)
                UpdateSelections();
        }

        public void RemovePageObject(IPageObjectBinder pageObjectBinder)
        {
            var removed = _objects.Where(x => x is PageObjectSlideObject p && p.PageObjectBinder == pageObjectBinder).ToList();
            removed.ForEach(Unfollow);
            if (_objects.RemoveAll(removed.Contains) > 0)
                UpdateSelections();
        }

        public void Reset()
        {
            _objects.ForEach(Unfollow);
            _objects.Clear();
            _selections = SlideSelectionModel.Empty;
            _resetted.OnNext(true);
            _changed.OnNext(true);
        }

        public void SetPageSettings(PageSettings settings)
        {
            PageSettings = settings;
        }

        /// <summary>
        /// Only a selected object can be the reference the others are aligned to.
        /// </summary>
        public void SetReferenceObject(ISlideObject source)
        {
            if (!_selections.IsSelected(source))
                return;

            _selections = _selections.WithReferenceObject(source);
            _changed.OnNext(true);
        }

        private void Follow(ISlideObject slideObject)
        {
            _listener.SubscribeWeak<ISlideObject, EventArgs>(slideObject.BoundsChanged, OnSlideObjectChanged);
            _listener.SubscribeWeak<ISlideObject, EventArgs>(slideObject.ZOrderChanged, OnSlideObjectChanged);
        }

        private void Unfollow(ISlideObject slideObject)
        {
            _listener.Unsubscribe<ISlideObject, EventArgs>(slideObject.BoundsChanged, OnSlideObjectChanged);
            _listener.Unsubscribe<ISlideObject, EventArgs>(slideObject.ZOrderChanged, OnSlideObjectChanged);
        }

        private void OnSlideObjectChanged(ISlideObject sender, EventArgs args) => _changed.OnNext(true);

        private void MoveReferenceObject(int step)
        {
            var selected = _selections.Objects;
            if (selected.Length == 0)
                return;

            var current = _selections.ReferenceObject.HasValue ? selected.IndexOf(_selections.ReferenceObject.Value) : -1;
            var next = ((current + step) % selected.Length + selected.Length) % selected.Length;
            _selections = _selections.WithReferenceObject(selected[next]);
            _changed.OnNext(true);
        }

        private void UpdateSelections()
        {
            var nativeSelection = _documentWindow.Selection switch
            {
                ISingleShapeSelection single => ImmutableArray.Create(single.Shape),
                IMultipleShapesSelection multiple => multiple.Shapes,
                _ => ImmutableArray<IObject>.Empty
            };
            var coreSelections = _selectionPipeline.LastResult?.PageObjectSelections ?? ImmutableArray<IPageObjectSelectionResult>.Empty;

            var selected = _objects
                .Where(x => nativeSelection.Contains(x.Shape) || (x is PageObjectSlideObject p && coreSelections.Any(s => s.PageObjectKey.Equals(p.Key))))
                .ToImmutableArray();
            var mode = (nativeSelection.Length > 0 ? SelectionCombinationMode.Native : SelectionCombinationMode.None)
                       | (coreSelections.Length > 0 ? SelectionCombinationMode.Core : SelectionCombinationMode.None);
            var deep = coreSelections.Any(x => x.PlotSelectionResult != null);
            var reference = _selections.ReferenceObject.HasValue && selected.Contains(_selections.ReferenceObject.Value)
                ? _selections.ReferenceObject
                : Maybe<ISlideObject>.Empty;

            var previous = _selections;
            _selections = new SlideSelectionModel(selected, mode, deep, reference);
            if (!previous.Objects.SequenceEqual(selected))
                _smartSelectionDisabled = false;

            foreach (var slideObject in _objects)
            {
                var state = _selections.GetObjectState(slideObject);
                switch (slideObject)
                {
                    case NativeShapeSlideObject native:
                        native.SelectionState = state;
                        break;
                    case PageObjectSlideObject pageObject:
                        pageObject.SelectionState = state;
                        break;
                }
            }

            _changed.OnNext(true);
        }

        private sealed class SlideSelectionModel : ISlideSelectionModel
        {
            public static readonly SlideSelectionModel Empty = new SlideSelectionModel(ImmutableArray<ISlideObject>.Empty, SelectionCombinationMode.None, false, Maybe<ISlideObject>.Empty);

            public SlideSelectionModel(ImmutableArray<ISlideObject> objects, SelectionCombinationMode mode, bool deepSelection, Maybe<ISlideObject> referenceObject)
            {
                Objects = objects;
                Mode = mode;
                DeepSelection = deepSelection;
                ReferenceObject = referenceObject;
            }

            public int Count => Objects.Length;

            public bool DeepSelection { get; }

            public SelectionCombinationMode Mode { get; }

            public ImmutableArray<ISlideObject> Objects { get; }

            public Maybe<ISlideObject> ReferenceObject { get; }

            public SelectionState State => Objects.Length switch
            {
                0 => SelectionState.None,
                1 => SelectionState.Single,
                _ => SelectionState.Multiple
            };

            public IEnumerator<ISlideObject> GetEnumerator() => ((IEnumerable<ISlideObject>)Objects).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            public ObjectSelectionState GetObjectState(ISlideObject obj)
            {
                if (!IsSelected(obj))
                    return ObjectSelectionState.NotSelected;
                return Objects.Length == 1 ? ObjectSelectionState.SelectedAlone : ObjectSelectionState.PartOfMultiShapeSelection;
            }

            public bool IsSelected(ISlideObject obj) => Objects.Contains(obj);

            public SlideSelectionModel WithReferenceObject(ISlideObject referenceObject) =>
                new SlideSelectionModel(Objects, Mode, DeepSelection, new Maybe<ISlideObject>(referenceObject));
        }
    }
}
