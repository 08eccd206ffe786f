/*
 * Works out which slide indices an export keeps, which it drops, and what suffix describes the
 * result. GetIndicesToKeep picks one of four strategies by ExportMode, and each returns zero-based
 * indices. CalculateSlidesToRemove turns a keep list into its complement over the presentation.
 * The two descriptor methods turn the same keep list back into one-based numbers, for a file name
 * or as raw range text. The methods share no state, so the keep list is the only thing passed
 * between them.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Library.Helpers;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Helper methods for slide selection
    /// </summary>
    public static class ExportHelper
    {
        /// <summary>
        /// Calculates the slides to remove
        /// </summary>
        public static ImmutableHashSet<Int32> CalculateSlidesToRemove(ImmutableArray<Int32> indicesToKeep, ISlideCollection slides)
        {
            if (slides == null)
            {
                throw new ArgumentNullException(nameof(slides));
            }

            // Every index from 0 to Count-1 that is not in the keep list. For 5 slides and keep
            // [1, 3] the result is {0, 2, 4}. Keep entries that are out of range or repeated have
            // no effect, and an empty keep list removes every slide.
            return Enumerable.Range(0, slides.Count)
                .Except(indicesToKeep)
                .ToImmutableHashSet();
        }

        /// <summary>
        /// Gets indices for current slide
        /// </summary>
        public static ImmutableArray<Int32> GetIndicesToKeepForCurrentSlide(ISlide currentSlide, ISlideCollection slides)
        {
            if (currentSlide == null)
            {
                throw new ArgumentNullException(nameof(currentSlide));
            }

            if (slides == null)
            {
                throw new ArgumentNullException(nameof(slides));
            }

            // A one-element array holding whatever position IndexOf reports for the slide within
            // the collection.
            return ImmutableArray.Create(slides.IndexOf(currentSlide));
        }

        /// <summary>
        /// Gets indices for custom slide range
        /// </summary>
        internal static ImmutableArray<Int32> GetIndicesToKeepForCustom(String rangeString, ISlideCollection slides)
        {
            if (slides == null)
            {
                throw new ArgumentNullException(nameof(slides));
            }

            // Parsed numbers are treated as one-based: each is shifted down by one, and anything
            // outside 0 to Count-1 is dropped. With 4 slides, the numbers 0 and 5 are discarded
            // while 1 and 4 become indices 0 and 3. Order and repeats from the parser are kept.
            return StringHelper.ParseRangeString(rangeString)
                .Select(i => i - 1)
                .Where(i => i >= 0)
                .Where(i => i < slides.Count)
                .ToImmutableArray();
        }

        /// <summary>
        /// Gets indices for whole presentation
        /// </summary>
        internal static ImmutableArray<Int32> GetIndicesToKeepForPresentation(ISlideCollection slides)
        {
            if (slides == null)
            {
                throw new ArgumentNullException(nameof(slides));
            }

            // All indices 0 to Count-1 in order, so a presentation with zero slides gives an empty
            // array.
            return Enumerable.Range(0, slides.Count)
                .ToImmutableArray();
        }

        /// <summary>
        /// Gets indices for slides that are selected
        /// </summary>
        public static ImmutableArray<Int32> GetIndicesToKeepForSelectedSlides(ISelection selection,
            ISlide currentSlide,
            ISlideCollection slides)
        {
            // currentSlide is not checked here because it is only read when the selection is
            // neither kind. A null there falls back to index 0.
            if (selection == null)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            if (slides == null)
            {
                throw new ArgumentNullException(nameof(slides));
            }

            // Only the single and multiple selection branches set this, and every other branch
            // returns before it is read.
            ImmutableArray<ISlide> selectedSlides;

            if (selection is ISingleSlideSelection singleSlideSelection)
            {
                // Single slide is selected
                selectedSlides = ImmutableArray.Create(singleSlideSelection.Slide);
            }
            else if (selection is IMultipleSlidesSelection multipleSlidesSelection)
            {
                // Multiple slides are selected
                selectedSlides = multipleSlidesSelection.Slides;
            }
            else
            {
                // Nothing really selected, try to select the current slide
                if (currentSlide != null)
                {
                    // Fallback to current slide
                    return GetIndicesToKeepForCurrentSlide(currentSlide, slides);
                }
                // Fallback to first slide
                return ImmutableArray.Create(0);
            }

            // Maps each selected slide to its position in the collection, keeping the selection's
            // order.
            return selectedSlides.Select(s => slides.IndexOf(s)).ToImmutableArray();
        }

        /// <summary>
        /// Gets indices for slides by mode
        /// </summary>
        public static ImmutableArray<Int32> GetIndicesToKeep(ISelection selection,
            ISlide currentSlide,
            ISlideCollection slides,
            ExportMode mode,
            String customSlideRange)
        {
            // Any mode other than the three named ones, including Presentation, keeps every slide.
            // customSlideRange is only read in Custom mode, and selection only in SelectedSlides
            // mode.
            switch (mode)
            {
                case ExportMode.CurrentSlide:
                    return GetIndicesToKeepForCurrentSlide(currentSlide, slides);
                case ExportMode.SelectedSlides:
                    return GetIndicesToKeepForSelectedSlides(selection, currentSlide, slides);
                case ExportMode.Custom:
                    return GetIndicesToKeepForCustom(customSlideRange, slides);
                default:
                    return GetIndicesToKeepForPresentation(slides);
            }
        }

        /// <summary>
        /// Gets string that appended to exported file
        /// </summary>
        public static String GetSlideRangeDescriptor(ImmutableArray<Int32> indicesToKeep,
            Int32 slideCount,
            ExportMode mode,
            ExportType exportType)
        {
            // Whole-presentation exports ignore the keep list entirely and depend only on the
            // export type.
            if (mode == ExportMode.Presentation)
            {
                // Special naming for email exports
                if (exportType == ExportType.Email)
                {
                    return " (copy)";
                }

                return String.Empty;
            }

            // Keeping nothing, or as many entries as there are slides, means no suffix. The test
            // compares counts, so keep [0, 0] in a 2-slide deck also counts as all.
            if (indicesToKeep.Length == 0 || indicesToKeep.Length == slideCount)
            {
                // All slides in presentation
                return String.Empty;
            }

            var label = indicesToKeep.Length == 1 ? "slide" : "slides";
            // Indices go back to one-based numbers before ToRangeString formats them. Keeping
            // indices 1 and 2 of 5 gives the label slides and the numbers 2 and 3.
            var range = indicesToKeep.Select(i => i + 1).ToRangeString();

            return $" ({label} {range})";
        }

        /// <summary>
        /// Gets string that appended to exported file
        /// </summary>
        public static String GetSlideRangeDescriptorRaw(ImmutableArray<Int32> indicesToKeep, Int32 slideCount)
        {
            if (indicesToKeep.Length == 0)
            {
                return String.Empty;
            }

            // There is no mode and no label here. A full keep list of 5 entries yields 1-5
            // directly without calling ToRangeString.
            if (indicesToKeep.Length == slideCount)
            {
                return $"1-{slideCount}";
            }

            return indicesToKeep.Select(i => i + 1).ToRangeString();
        }
    }
}
