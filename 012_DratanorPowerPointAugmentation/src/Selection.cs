/*
 * Turns a core PowerPoint selection into an augmented selection plus an optional message, and
 * reads shapes back out of such selections. Process picks a handler by the active pane's view
 * type, and each handler then picks by selection type, ending in builders that map core slides and
 * shapes to their augmented objects through the presentation's and slide's collections. Core
 * ranges are 1-based, so the builders index from 1, and each range fetched from the core selection
 * is disposed once read. Unsupported view and selection combinations throw NotSupportedException;
 * master, notes and unknown views map to shared singleton selections.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Office;
using Dratanor.Office.Exceptions;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation {

    /// <summary>
    /// Augmented selection created from PowerPoint selection.
    /// </summary>
    internal static class Selection
    {
        /// <summary>
        /// The shapes a selection holds: one, several, or none for every other kind of selection.
        /// </summary>
        internal static ImmutableArray<IObject> GetSelectedObjects(this ISelection selection)
        {
            // Only the two shape selection types carry shapes: a single shape becomes a
            // one-element array, while slide, none, unknown and master selections give an empty
            // array.
            switch (selection)
            {
                case SingleShapeSelection single:
                    return ImmutableArray.Create(single.Shape);
                case MultipleShapesSelection multiple:
                    return multiple.Shapes;
                default:
                    return ImmutableArray<IObject>.Empty;
            }
        }

        /// <summary>
        /// The selected shapes that have a text frame (the margin tools read and set its margins).
        /// </summary>
        internal static ImmutableArray<IFeatureTextFrame> GetSelectedTextFrames(this ISelection selection)
        {
            // Keeps only selected shapes that implement IFeatureTextFrame and report a text frame;
            // of two selected shapes where only one has a text frame, one frame is returned.
            return selection.GetSelectedObjects().OfType<IFeatureTextFrame>().Where(x => x.HasTextFrame).ToImmutableArray();
        }

        /// <summary>
        /// Reports whether a shape selection no longer matches the core selection's shape count;
        /// non-shape selections, or a core selection that is not of shape type, are never out of
        /// sync. Example: a single shape selection against a core range of 3 gives true.
        /// </summary>
        internal static bool IsOutOfSync(ISelection selection, PowerPoint.ISelection coreSelection)
        {
            if (!(selection is SingleShapeSelection) && !(selection is MultipleShapesSelection))
            {
                return false;
            }
            if (coreSelection.Type != PowerPoint.SelectionType.ppSelectionShapes)
            {
                return false;
            }
            MultipleShapesSelection multiple;
            // The shape range is disposed when the check ends, on every return path.
            using (PowerPoint.IShapeRange range =  coreSelection.ShapeRange)
            {
                if (selection is SingleShapeSelection)
                {
                    return range.Count != 1;
                }
                if ((multiple =  (selection as MultipleShapesSelection)) != null)
                {
                    return multiple.Shapes.Length != range.Count;
                }
                return false;
            }
        }

		/// <summary>
		/// Process selection into selection type and message.
		/// </summary>
		internal static (ISelection, ISelectionMessage) Process(IPresentationInternal presentation, View view, PowerPoint.ISelection coreSelection)
		{
			// The selection type is read once and handed down, so each handler switches on the
			// same value.
			var selectionType = coreSelection.Type;
			var viewType = view.ActivePaneInternal.ViewType;
			// Notes, notes master and handout views give a none selection; normal, title master,
			// print preview and any unlisted view give the unknown selection.
			switch (viewType)
			{
				case PowerPoint.ViewType.ViewSlide:
					return ProcessSlideViewSelection(coreSelection, presentation, selectionType);
				case PowerPoint.ViewType.ViewSlideMaster:
				case PowerPoint.ViewType.ViewMasterThumbnails:
					return ProcessSlideMasterViewSelection(coreSelection, presentation, selectionType);
				case PowerPoint.ViewType.ViewNotesMaster:
				case PowerPoint.ViewType.ViewHandoutMaster:
				case PowerPoint.ViewType.ViewNotesPage:
					return (NoneSelection.Instance, null);
				case PowerPoint.ViewType.ViewOutline:
					return ProcessOutlineViewSelection(coreSelection, presentation, selectionType);
				case PowerPoint.ViewType.ViewSlideSorter:
					return ProcesSlideSorterViewSelection(coreSelection, presentation, selectionType);
				case PowerPoint.ViewType.ViewThumbnails:
					return ProcessThumbnailViewSelection(coreSelection, presentation, selectionType);
				case PowerPoint.ViewType.ViewNormal:
				case PowerPoint.ViewType.ViewTitleMaster:
				case PowerPoint.ViewType.ViewPrintPreview:
				default:
					return (UnknownSelection.Instance, null);
			}
		}


		/// <summary>
		/// Slide sorter resolves only none and slide selections; text or shape selections throw.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcesSlideSorterViewSelection(
			PowerPoint.ISelection coreSelection,
			IPresentationInternal presentation, 
			PowerPoint.SelectionType type)
		{
			switch (type)
			{
				case PowerPoint.SelectionType.ppSelectionNone:
					return ProcessThumbnailAndSlideSorterViewNoneSelection(coreSelection, presentation);
				case PowerPoint.SelectionType.ppSelectionSlides:
					return ProcessSlideSelection(coreSelection, presentation);
				case PowerPoint.SelectionType.ppSelectionText:
				case PowerPoint.SelectionType.ppSelectionShapes:
				default:
					throw new NotSupportedException($"Unhandled selection type: {type}");
			}
		}
		
		/// <summary>
		/// A none selection in slide view may still have an active slide; if reading it throws any
		/// exception, the result falls back to a none selection with no message.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcessNormalViewNoneSelection(PowerPoint.ISelection coreSelection,
			IPresentationInternal presentation)
		{
			try
			{
				return ProcessSlideSelection(coreSelection, presentation);
			}
			catch (Exception)
			{
				return (NoneSelection.Instance, null);
			}
		}

		private static (ISelection, ISelectionMessage) ProcessNotesViewSelection(PowerPoint.ISelection coreSelection,
			IPresentationInternal presentation, 
			PowerPoint.SelectionType type)
		{
			return (NoneSelection.Instance, null);
		}

		private static readonly SlideMasterViewSelection s_slideMasterViewSelection = new SlideMasterViewSelection();
		/// <summary>
		/// Outline view maps a text selection to the slides it lies on and none to a none
		/// selection; shape or slide selections throw.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcessOutlineViewSelection(
			PowerPoint.ISelection coreSelection,
			IPresentationInternal presentation,
			PowerPoint.SelectionType type)
		{
			switch (type)
			{
				case PowerPoint.SelectionType.ppSelectionNone:
					return (NoneSelection.Instance, null);
				case PowerPoint.SelectionType.ppSelectionText:
					return ProcessSlideSelection(coreSelection, presentation);
				case PowerPoint.SelectionType.ppSelectionShapes:
				case PowerPoint.SelectionType.ppSelectionSlides:
				default:
					throw new NotSupportedException($"Unhandled selection type: {type}");
			}
		}

		/// <summary>
		/// oIndex is 1-based as in the core range; the core shape is mapped to its augmented object
		/// through the slide's shape collection.
		/// </summary>
		private static IObject ProcessShapeSelectionItem(
			ISlideInternal slide,
			PowerPoint.IShapeRange shapeRange, int oIndex)
		{
			var shape = shapeRange[oIndex];
			var o =  slide.Shapes.GetAugmented(shape);
			return o;
		}

		/// <summary>
		/// Fills the array in range order: range item i+1 goes to slot i, so a range of 3 fills
		/// slots 0 to 2 from items 1 to 3.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcessShapeSelectionMultiple(
			ISlideInternal slide, PowerPoint.IShapeRange shapeRange, 
			int shapeCount)
		{
			var shapes = new IObject[shapeCount];
			for (int i = 0; i < shapeCount; i++)
			{
				var o = ProcessShapeSelectionItem(slide, shapeRange, i + 1);
				shapes[i] = o;
			}
			var selShapes = shapes.ToImmutableArray();
			var selection = new MultipleShapesSelection(slide, selShapes);
			return (selection, null);
		}

		private static (ISelection, ISelectionMessage) ProcessShapeSelection(
			PowerPoint.ISelection coreSelection, 
			IPresentationInternal presentation)
		{
			// Only the first slide of the slide range is used as the slide the shapes belong to.
			using (PowerPoint.ISlideRange slideRange = coreSelection.SlideRange)
			{
				var slide = ProcessSlideSelectionItem(presentation, slideRange, 1);
				// Declared outside the try so the finally block can dispose it whether a builder
				// returned, an exception escaped, or it was never assigned.
				PowerPoint.IShapeRange shapeRange = null;
				try
				{
					try
					{
						shapeRange = coreSelection.ShapeRange;
					}
					catch (MemberNotAvailableException)
					{
						// When the core reports the shape range as not available, the slide is
						// still known, so a shapes selection on that slide without any resolved
						// shapes is returned.
						return (new UnknownShapesSelection(slide), null);
					}
					var shapeCount = shapeRange.Count;
					// A count of 1 gives a single shape selection; any other count goes to the
					// multiple builder, which for 0 yields an empty multiple selection.
					if (shapeCount == 1)
					{
						return ProcessShapeSelectionSingle(slide, shapeRange);
					}
					return ProcessShapeSelectionMultiple(slide, shapeRange, shapeCount);
				}
				finally
				{
					shapeRange?.Dispose();
				}
			}
		}
		private static (ISelection, ISelectionMessage) ProcessShapeSelectionSingle(
			ISlideInternal slide, PowerPoint.IShapeRange shapeRange)
		{
			var o = ProcessShapeSelectionItem(slide, shapeRange, 1);
			var selection = new SingleShapeSelection(slide, o);
			return (selection, null);
		}

		private static (ISelection, ISelectionMessage) ProcessSlideMasterViewSelection()
		{
			return (s_slideMasterViewSelection, null);
		}

		/// <summary>
		/// Master views do not resolve objects: slide selections and text or shape selections map
		/// to shared singletons, none to the none selection, and anything else throws without a
		/// message.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcessSlideMasterViewSelection(PowerPoint.ISelection coreSelection, IPresentationInternal presentation, PowerPoint.SelectionType selectionType)
		{
			switch (selectionType)
			{
				case PowerPoint.SelectionType.ppSelectionSlides:
					return (SlideMasterSlideSelection.Instance, null);
				case PowerPoint.SelectionType.ppSelectionText:
				case PowerPoint.SelectionType.ppSelectionShapes:
					return (SlideMasterShapeSelection.Instance, null);
				case PowerPoint.SelectionType.ppSelectionNone:
					return (NoneSelection.Instance, null);
				default:
					throw new NotSupportedException();
			}
		}


		/// <summary>
		/// index is 1-based; the core slide is mapped to its augmented slide through the
		/// presentation's slide collection.
		/// </summary>
		private static ISlideInternal ProcessSlideSelectionItem(IPresentationInternal presentation, PowerPoint.ISlideRange slideRange, int index)
		{
			var slide = slideRange[index];
			return presentation.Slides.GetAugmented(slide);
		}

		/// <summary>
		/// Wraps every slide of the range in order, so a range of 2 puts items 1 and 2 at positions
		/// 0 and 1.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcessSlideSelectionMultiple(IPresentationInternal presentation, PowerPoint.ISlideRange slideRange)
		{
			var count = slideRange.Count;
			var slides = new ISlideInternal[count];
			for (int i = 0; i < count; i++)
			{
				slides[i] = ProcessSlideSelectionItem(presentation, slideRange, i + 1);
			}
			var selection = new MultipleSlidesSelection(slides.ToImmutableArray());
			return (selection, null);
		}

		private static (ISelection, ISelectionMessage) ProcessSlideSelection(PowerPoint.ISelection coreSelection,
			IPresentationInternal presentation)
		{
			// The range is disposed after the builders read it; a count of 1 gives a single slide
			// selection, any other count a multiple one, which is empty for 0.
			using (PowerPoint.ISlideRange slideRange = coreSelection.SlideRange)
			{
				if (slideRange.Count == 1)
				{
					return ProcessSlideSelectionSingle(presentation, slideRange);
				}
				return ProcessSlideSelectionMultiple(presentation, slideRange);
			}
		}

		private static (ISelection, ISelectionMessage) ProcessSlideSelectionSingle(IPresentationInternal presentation, PowerPoint.ISlideRange slideRange)
		{
			var slide = ProcessSlideSelectionItem(presentation, slideRange, 1);
			var selection = new SingleSlideSelection(slide);
			return (selection, null);
		}

		/// <summary>
		/// Slide view routes text and shape selections alike to the shape builder, and lets the
		/// none case try to find an active slide.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcessSlideViewSelection(
			PowerPoint.ISelection coreSelection, 
			IPresentationInternal presentation, 
			PowerPoint.SelectionType type)
		{
			switch (type)
			{
				case PowerPoint.SelectionType.ppSelectionSlides:
					return ProcessSlideSelection(coreSelection, presentation);
				case PowerPoint.SelectionType.ppSelectionText:
				case PowerPoint.SelectionType.ppSelectionShapes:
					return ProcessShapeSelection(coreSelection, presentation);
				case PowerPoint.SelectionType.ppSelectionNone:
					return ProcessNormalViewNoneSelection(coreSelection, presentation);
				default:
					throw new NotSupportedException($"Unhandled selection type: {type}");
			}
		}

		/// <summary>
		/// A none selection in thumbnail or slide sorter view may still expose selected slides; if
		/// the slide range can't be read, the returned message says which case applies.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcessThumbnailAndSlideSorterViewNoneSelection(
			PowerPoint.ISelection coreSelection, IPresentationInternal presentation)
		{
			PowerPoint.ISlideRange slideRange = null;
			try
			{
				try
				{
					slideRange = coreSelection.SlideRange;
				}
				catch (Exception)
				{
					ISelectionMessage message = null;
					// Core count 0 with augmented count 1 gives the last-slide-deleted message;
					// core 0 with augmented 0, or any core count above 0, gives the indeterminate
					// message.
					if (presentation.CorePresentation.Slides.Count == 0 && presentation.Slides.Count > 0)
					{
						message = LastSlideDeletedSelectionMessage.Instance;
					}
					else
					{
						message = IndeterminateActiveSlideSelectionMessage.Instance;
					}
					return (NoneSelection.Instance, message);
				}
				if (slideRange.Count == 1)
				{
					return ProcessSlideSelectionSingle(presentation, slideRange);
				}
				return ProcessSlideSelectionMultiple(presentation, slideRange);
			}
			finally
			{
				// Runs on every path, including the return from the catch above, where the range
				// is still null.
				slideRange?.Dispose();
			}
		}

		/// <summary>
		/// The thumbnail pane handles none and slide selections the same way slide sorter does;
		/// text or shape selections throw.
		/// </summary>
		private static (ISelection, ISelectionMessage) ProcessThumbnailViewSelection(PowerPoint.ISelection coreSelection,
			IPresentationInternal presentation, 
			PowerPoint.SelectionType type)
		{
			switch (type)
			{
				case PowerPoint.SelectionType.ppSelectionNone:
					return ProcessThumbnailAndSlideSorterViewNoneSelection(coreSelection, presentation);
				case PowerPoint.SelectionType.ppSelectionSlides:
					return ProcessSlideSelection(coreSelection, presentation);
				case PowerPoint.SelectionType.ppSelectionText:
				case PowerPoint.SelectionType.ppSelectionShapes:
				default:
					throw new NotSupportedException($"Unhandled selection type: {type}");
			}
		}
	}
}
