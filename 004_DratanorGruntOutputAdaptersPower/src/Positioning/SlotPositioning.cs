/*
 * Finds candidate layout slots on a slide: visible content placeholders from the slide and its
 * custom layout, each paired with the page object whose bounds match exactly, if there is one.
 * GetSlots syncs the slide, collects page object keys and bounds through the result inspector,
 * then merges slide and layout placeholders. Because SlotCandidate equality looks only at
 * Position, Union keeps the first candidate per rectangle, so a layout placeholder at a rectangle
 * already taken by a slide placeholder is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Positioning
{
    /// <summary>
    /// Claimant is null when no page object sits exactly on Position. Placeholder is empty for
    /// slots that come from the custom layout.
    /// </summary>
    public sealed class Slot
    {
        public Slot(
            Rectangle position,
            PageObjectKey? claimant,
            Maybe<IPlaceholder> placeholder)
        {
            Position = position;
            Claimant = claimant;
            Placeholder = placeholder;
        }

        public PageObjectKey? Claimant { get; }

        public Maybe<IPlaceholder> Placeholder { get; }

        public Rectangle Position { get; }
    }

    public static class SlotPositioning
    {
        public static IEnumerable<Slot> GetSlots(
            ISlideInterfaceModel slideInterfaceModel,
            IResultInspector resultInspector,
            ISlide slide)
        {
            slide.SynchronizeShapes();
            slide.SynchronizeCustomLayout();

            // This query is lazy and is enumerated again for each slot inside Create. Page objects
            // without a result, or whose position yields no bounds, are dropped.
            var pageObjectPositions = slideInterfaceModel
                .OfType<PageObjectSlideObject>()
                .Select(x => resultInspector.FindPageObjectResult(x.Key))
                .ExceptNulls()
                .Select(x => (x.PageObject.Key, Position: x.PageObject.Position.GetBounds()))
                .Where(x => x.Position.HasValue)
                .Select(x => (x.Key, (Rectangle)x.Position!));

            return GetSlots(slide.Shapes)
                .Select(x => new SlotCandidate(new Maybe<IPlaceholder>(x), new Rectangle(x.Left, x.Top, x.Width, x.Height)))
                .Union(GetSlots(slide.CustomLayout.Shapes)
                    .Select(x => new SlotCandidate(Maybe<IPlaceholder>.Empty, new Rectangle(x.Left, x.Top, x.Width, x.Height))))
                .Select(x => Create(x, pageObjectPositions));
        }

        internal static bool IsPlaceholderMasterSlot(IPlaceholder placeholder)
        {
            // Passing float.MaxValue as the parent size disables the right and bottom edge checks.
            // The type, tag, non-negative offset and size rules still apply.
            return IsPlaceholderMasterSlot(placeholder, float.MaxValue, float.MaxValue);
        }

        static Slot Create(SlotCandidate slot, IEnumerable<(PageObjectKey Key, Rectangle Position)> pageObjectPositions)
        {
            // Matching uses exact Rectangle equality, so a page object moved by any amount no
            // longer claims the slot. When nothing matches, FirstOrDefault returns the default
            // tuple, which becomes a null claimant.
            var pageObjectPosition = pageObjectPositions
                .FirstOrDefault(x => x.Position.Equals(slot.Position));

            return new Slot(slot.Position, pageObjectPosition.Equals(default)
                ? null
                : pageObjectPosition.Key, slot.Placeholder);
        }

        static IEnumerable<IPlaceholder> GetSlots(IObjectCollection shapes)
        {
            return shapes.OfType<IPlaceholder>().Where(IsPlaceholderMasterSlot);
        }

        /// <summary>
        /// A placeholder counts as a slot only if all of these hold: its type is in the content
        /// list, it has no tags, it lies within the parent with left and top at least 0 and right
        /// and bottom edges inside parentWidth and parentHeight, and both width and height exceed
        /// 20. Table and chart placeholders fall through with isVisible still false and are
        /// rejected, as is any unlisted type.
        /// </summary>
        static bool IsPlaceholderMasterSlot(IPlaceholder placeholder, float parentWidth, float parentHeight)
        {
            var isVisible = false;
            switch (placeholder.PlaceholderShapeType)
            {
                case PlaceholderShapeType.PlaceholderHeader:
                case PlaceholderShapeType.PlaceholderFooter:
                case PlaceholderShapeType.PlaceholderSubtitle:
                case PlaceholderShapeType.PlaceholderDate:
                case PlaceholderShapeType.PlaceholderSlideNumber:
                    isVisible = false;
                    break;
                case PlaceholderShapeType.PlaceholderTable:
                case PlaceholderShapeType.PlaceholderChart:
                    break;
                case PlaceholderShapeType.PlaceholderMediaClip:
                case PlaceholderShapeType.PlaceholderBitmap:
                case PlaceholderShapeType.PlaceholderBody:
                case PlaceholderShapeType.PlaceholderTitle:
                case PlaceholderShapeType.PlaceholderCenterTitle:
                case PlaceholderShapeType.PlaceholderVerticalObject:
                case PlaceholderShapeType.PlaceholderVerticalBody:
                case PlaceholderShapeType.PlaceholderObject:
                case PlaceholderShapeType.PlaceholderOrgChart:
                case PlaceholderShapeType.PlaceholderPicture:
                    isVisible = true;
                    break;
            }

            if (!isVisible)
            {
                return false;
            }

            if (placeholder.Tags.Count != 0)
            {
                return false;
            }

            var left = placeholder.Left;
            var top = placeholder.Top;
            var height = placeholder.Height;
            var width = placeholder.Width;

            if (top < 0 || left < 0 || top + height > parentHeight || left + width > parentWidth)
            {
                return false;
            }

            // For example, a 300 by 20 placeholder fails, because the height check below is
            // strictly greater than 20.
            if (width <= 20f)
            {
                return false;
            }

            return height > 20f;
        }

        /// <summary>
        /// Placeholder is ignored by Equals and GetHashCode, so two candidates with different
        /// placeholders but equal rectangles count as one.
        /// </summary>
        class SlotCandidate
        {
            public SlotCandidate(Maybe<IPlaceholder> placeholder, Rectangle position)
            {
                Placeholder = placeholder;
                Position = position;
            }

            public Maybe<IPlaceholder> Placeholder { get; }

            public Rectangle Position { get; }

            public override bool Equals(object? obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (!(obj is SlotCandidate candidate))
                {
                    return false;
                }

                return Position.Equals(candidate.Position);
            }

            public override int GetHashCode()
            {
                return Position.GetHashCode();
            }
        }
    }
}
