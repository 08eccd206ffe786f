/*
 * Augments one core slide by wrapping its shapes in a ShapeCollection and its tags in a
 * TagsHandler. It also keeps an augmented custom layout and a last-seen background brush, and
 * raises change events when the Synchronize methods find that the core slide differs. Selection
 * notifications come in through OnEventSelectionChanged, which resynchronizes the shapes whenever
 * a selected shape is not yet in the collection. Other operations forward to the core slide.
 */
using System;
using System.Linq;
using Dratanor.Events;
using Dratanor.Events.Arguments;
using Dratanor.Library;
using Dratanor.Logging;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation.Tags;
using LibraryPPtSlide = Dratanor.PowerPoint.ISlide;

namespace Dratanor.PowerPoint.Augmentation
{    
	internal class Slide : ISlideInternal
	{
		#region Variables defenition

		private readonly LibraryPPtSlide _coreSlide;
		private readonly ShapeCollection _shapes;
		private readonly ISlideCollectionInternal _slideCollection;
		private readonly ISlideParent _slideParent;
		private readonly TagsHandler _tags;

		#region Slide Fields

		private EventSource<ISlide, DataEventArgs<IFillBrush>> _backgroundChanged;
		private IFillBrush _background;
		private EventSource<ISlide, EventArgs> _customLayoutChanged;
		private ICustomLayoutInternal _customLayout;

		#endregion Slide Fields

		#endregion

		#region Initialization

		public Slide(ISlideParent slideParent, LibraryPPtSlide coreSlide,
			ISlideCollectionInternal slideCollection, IDispatcherGuard dispatcherGuard,
			IObservable<long> tagSyncObservable, Tags.ITagsSynchronizer slideCollectionTagsSynchronizer)
		{
			#region Initialize variables

			_slideParent = slideParent;
			_coreSlide = coreSlide;
			_slideCollection = slideCollection;
			// Shapes and tags are read through lambdas, so each access fetches them from the core
			// slide at that moment.
			_shapes = new ShapeCollection(() => coreSlide.Shapes, dispatcherGuard, tagSyncObservable);
			_tags = new TagsHandler(() => _coreSlide.Tags, slideCollectionTagsSynchronizer);

			#region Slide Initialization

			// The layout is resolved once here; after that, only SynchronizeCustomLayout replaces
			// it.
			_customLayout = _slideParent.GetAugmentedCustomLayout(coreSlide.CustomLayout);

			#endregion Slide Initialization

			#endregion
		}

		#endregion

		#region Properties

		ICustomLayout ISlide.CustomLayout => _customLayout;

		ICustomLayoutInternal ISlideInternal.CustomLayout => _customLayout;

		IObjectCollection ISlide.Shapes => _shapes;

		IObjectCollectionInternal ISlideInternal.Shapes => _shapes;

		/// <summary>
		/// Each read builds a new brush from the core slide; the cached _background is used only by
		/// SynchronizeBackgroundColor.
		/// </summary>
		public IFillBrush Background => GetBackgroundFill();

		public BackgroundStyleIndex BackgroundStyle
		{
			get => _coreSlide.BackgroundStyle;
			set => _coreSlide.BackgroundStyle = value;
		}

		public LibraryPPtSlide CoreSlide => _coreSlide;

		public int Id => _coreSlide.Id;

		/// <summary>
		/// Core slide indices are one-based, so SlideIndex 1 gives Index 0.
		/// </summary>
		public int Index => _coreSlide.SlideIndex - 1;

		public string Name => _coreSlide.Name;

		public ShapeCollection Shapes => _shapes;

		public ITags Tags => _tags;

		#endregion

		#region Events

		public IEvent<ISlide, DataEventArgs<IFillBrush>> BackgroundChanged
			=> _backgroundChanged.Get();

		public IEvent<ISlide, EventArgs> CustomLayoutChanged => _customLayoutChanged.Get();

		#endregion
		#region Methods

		#region Slide Methods

		private IFillBrush GetBackgroundFill()
		{
			// The core background shape is disposed once its fill has been turned into a brush.
			using (var coreBackgroundShape = _coreSlide.Background)
				return (new FillFormat(coreBackgroundShape.Fill)).FillBrush;
		}

		private void OnEventSelectionChanged(MultipleShapesSelection multi)
		{
			if (multi.Shapes.Length == 0)
				return;

			// Only the first selected shape is checked, and the other shapes in the selection are
			// not looked at.
			var obj = multi.Shapes[0];

			if (!_shapes.Contains(obj))
				SynchronizeShapes();
		}

		private void OnEventSelectionChanged(SingleShapeSelection single)
		{
			if (!_shapes.Contains(single.Shape))
				SynchronizeShapes();
		}

		#endregion Slide Methods

		#region Interface ISlide

		public void Delete() => _coreSlide.Delete();

		public ISlideRange Duplicate() => new SlideRange(_coreSlide.Duplicate(), _slideCollection);

		public void Export(string fileName, string filterName)
			=> _coreSlide.Export(fileName, filterName);

		public void MoveTo(int toPos) => _coreSlide.MoveTo(toPos);

		public void OnEventSelectionChanged(ISelection selection)
		{
			try
			{
				switch (selection)
				{
					case SingleShapeSelection single:
						OnEventSelectionChanged(single);
						break;
					case MultipleShapesSelection multi:
						OnEventSelectionChanged(multi);
						break;
				}
			}
			catch (Exception ex)
			{
				// Any failure while handling the selection is logged rather than passed back to
				// the caller, and selection types other than the two cases are ignored.
				Logger.Log(ex);
			}
		}

		public void Paste() => _shapes.Paste();

		public void Select() => _coreSlide.Select();

		public bool SynchronizeBackgroundColor()
		{
			var background = GetBackgroundFill();
			// A null cache means no background has been recorded yet, so the first call always
			// raises the event and returns true.
			if (_background != null && background.Equals(_background)) return false;

			_backgroundChanged.Raise(this, new DataEventArgs<IFillBrush>(background));
			_background = background;
			return true;
		}

		public bool SynchronizeCustomLayout()
		{
			var layout = _coreSlide.CustomLayout;
			// Interface references are compared by identity, so only a different core layout
			// object counts as a change.
			if (layout == _customLayout.CoreCustomLayout) return false;

			// The cast requires the parent to return the CustomLayout class; any other
			// implementation would throw InvalidCastException.
			_customLayout = (CustomLayout)_slideParent.GetAugmentedCustomLayout(layout);
			_customLayoutChanged.Raise(this, EventArgs.Empty);
			return true;
		}

		public void SynchronizeShapes()
		{
			_shapes.Synchronize();
		}

		#endregion Interface ISlide

		public override string ToString() => $"Slide [{Id}]";

		#endregion
	}
}
