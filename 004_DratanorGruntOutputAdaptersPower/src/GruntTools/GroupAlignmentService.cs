/*
 * Moves a set of shapes as one group so that one edge or centre line of the group's combined
 * extent meets the matching line of a reference rectangle. Align rejects an empty set and picks a
 * helper by anchor. Each helper finds the group's extent with Min or Max over the targets' Bounds,
 * derives one offset, and applies it to every target through WithBounds. Positions within the
 * group, sizes and input order are kept. Left, Top, Center and Middle compute current minus anchor
 * and subtract it, whereas Right and Bottom compute anchor minus current and add it.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Part of <c>Align commands</c> feature.
    /// </summary>
    public sealed class GroupAlignmentService
        : IAlignmentService
    {
        #region Alignment helpers

        /// <summary>
        /// Moves the targets as a group so that their lowest bottom edge meets the anchor.
        /// </summary>
        /// <param name="bottomAnchor">The bottom anchor.</param>
        /// <param name="targets">The targets.</param>
        /// <returns>The repositioned targets.</returns>
        private ImmutableArray<IBoundsRepresentation> AlignBottom(double bottomAnchor, ImmutableArray<IBoundsRepresentation> targets)
        {
            // Only the largest Bottom counts. Example: bottoms 60 and 90 with anchor 100 give
            // deltaY 10, so the bottoms become 70 and 100.
            double maxY = targets.Max(x => x.Bounds.Bottom);
            var deltaY = bottomAnchor - maxY;

            return targets.Select(x =>
                {
                    Rectangle curretBounds = x.Bounds;
                    // Left, Width and Height are copied unchanged; only Top moves.
                    return x.WithBounds(new Rectangle(curretBounds.Left, curretBounds.Top + deltaY, curretBounds.Width, curretBounds.Height));
                }).ToImmutableArray();
        }

        private ImmutableArray<IBoundsRepresentation> AlignCenter(double centerAnchor, ImmutableArray<IBoundsRepresentation> targets)
        {
            // The centre is that of the whole group's horizontal span, not of any single target.
            double minX = targets.Min(x => x.Bounds.Left);
            double maxX = targets.Max(x => x.Bounds.Right);

            var width = maxX - minX;
            double fiftyPercentValueInHorizontal = minX + width / 2;

            // Example: Left min 0 and Right max 100 give a centre of 50; with anchor 70, deltaX is
            // -20, so subtracting it moves every target 20 to the right.
            double deltaX = fiftyPercentValueInHorizontal - centerAnchor;

            return targets.Select(x =>
            {
                Rectangle curretBounds = x.Bounds;
                return x.WithBounds(new Rectangle(curretBounds.Left - deltaX, curretBounds.Top, curretBounds.Width, curretBounds.Height));      
            }).ToImmutableArray();
        }

        private ImmutableArray<IBoundsRepresentation> AlignLeft(double leftAnchor, ImmutableArray<IBoundsRepresentation> targets)
        {
            // Example: lefts 30 and 50 with anchor 10 give deltaX 20, so the lefts become 10 and
            // 30 and their gap of 20 stays.
            double minX = targets.Min(x => x.Bounds.Left);
            var deltaX = minX - leftAnchor;

            return targets.Select(x =>
            {
                Rectangle curretBounds = x.Bounds;
                return x.WithBounds(new Rectangle(curretBounds.Left - deltaX, curretBounds.Top, curretBounds.Width, curretBounds.Height));
            }).ToImmutableArray();

        }

        private ImmutableArray<IBoundsRepresentation> AlignMiddle(double middleAnchor, ImmutableArray<IBoundsRepresentation> targets)
        {
            // Uses the group's vertical span from the smallest Top to the largest Bottom.
            double minY = targets.Min(x => x.Bounds.Top);
            double maxT = targets.Max(x => x.Bounds.Bottom);

            var height = maxT - minY;
            double fiftyPercentValueInVertical = minY + height / 2;
            // Example: Top 10 and Bottom 50 give a middle of 30; with anchor 100, deltaY is -70,
            // so Top - deltaY lowers each target by 70.
            double deltaY = fiftyPercentValueInVertical - middleAnchor;

            return targets.Select(x =>
            {
                Rectangle curretBounds = x.Bounds;
                return x.WithBounds(new Rectangle(curretBounds.Left, curretBounds.Top - deltaY, curretBounds.Width, curretBounds.Height));
            }).ToImmutableArray();
        }

        private ImmutableArray<IBoundsRepresentation> AlignRight(double rightAnchor, ImmutableArray<IBoundsRepresentation> targets)
        {
            double maxX = targets.Max(x => x.Bounds.Right);
            // Example: rights 80 and 120 with anchor 200 give deltaX 80, so the rights become 160
            // and 200.
            var deltaX = rightAnchor - maxX;

            return targets.Select(x =>
            {
                Rectangle curretBounds = x.Bounds;
                return x.WithBounds(new Rectangle(curretBounds.Left + deltaX, curretBounds.Top, curretBounds.Width, curretBounds.Height));
            }).ToImmutableArray();

        }

        private ImmutableArray<IBoundsRepresentation> AlignTop(double topAnchor, ImmutableArray<IBoundsRepresentation> targets)
        {
            double minY = targets.Min(x => x.Bounds.Top);
            // Example: tops 40 and 25 with anchor 0 give deltaY 25, so the tops become 15 and 0.
            var deltaY = minY - topAnchor;

            return targets.Select(x =>
            {
                Rectangle curretBounds = x.Bounds;
                return x.WithBounds(new Rectangle(curretBounds.Left, curretBounds.Top - deltaY, curretBounds.Width, curretBounds.Height));
            }).ToImmutableArray();
        }
        #endregion

        public ImmutableArray<IBoundsRepresentation> Align(Rectangle bounds, ImmutableArray<IBoundsRepresentation> targets, AlignmentAnchor aligment)
        {
            // Min and Max throw InvalidOperationException on an empty sequence, so an empty input
            // must return before any helper runs.
            if (targets.Length == 0)
            {
                return ImmutableArray<IBoundsRepresentation>.Empty;
            }

            switch (aligment)
            {
                case AlignmentAnchor.Left: return AlignLeft(bounds.Left, targets);
                case AlignmentAnchor.Right: return AlignRight(bounds.Right, targets);
                // Center takes the anchor's horizontal centre, and Middle below takes its vertical
                // centre.
                case AlignmentAnchor.Center: return AlignCenter(bounds.CenterX, targets);
                case AlignmentAnchor.Top: return AlignTop(bounds.Top, targets);
                case AlignmentAnchor.Bottom: return AlignBottom(bounds.Bottom, targets);
                case AlignmentAnchor.Middle: return AlignMiddle(bounds.CenterY, targets);
            }
            // Reached for any anchor value without a case above.
            throw new NotSupportedException(string.Format("Unknown alignment direction: [{0}]", aligment));
        }
    }
}
