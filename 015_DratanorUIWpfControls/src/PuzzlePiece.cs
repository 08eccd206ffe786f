/*
 * Draws one piece of a vertical stack of outlines chosen by Position. Three shared outlines are
 * built and frozen once in the static constructor. OnApplyTemplate copies the one matching
 * Position into Path for the template to draw. Each outline is an open figure 20 units wide
 * between y 0.5 and 29.5. Top has a V tab pushing down to 32.5 in its bottom edge, Bottom has a V
 * notch dipping to 3.5 in its top edge, and Middle has both. The 3-unit tab of one piece matches
 * the 3-unit notch of the piece below.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// <inheritdoc cref="UserControl"/>
    /// </summary>
    public class PuzzlePiece : UserControl
    {
        /// <summary>
        /// Read-only from outside; only OnApplyTemplate assigns it.
        /// </summary>
        public static readonly DependencyProperty PathProperty = DependencyProperty.Register("Path", typeof(PathGeometry), typeof(PuzzlePiece), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Top.
        /// </summary>
        public static DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(PuzzlePiecePosition), typeof(PuzzlePiece), new PropertyMetadata(PuzzlePiecePosition.Top));

        private static PathGeometry s_pathBottom;

        private static PathGeometry s_pathMiddle;

        private static PathGeometry s_pathTop;

        static PuzzlePiece()
        {
            s_pathMiddle = CreateMiddlePath();
            // Frozen geometries cannot change, so one instance can be shared by every piece and
            // used across threads.
            s_pathMiddle.Freeze();

            s_pathTop = CreateTopPath();
            s_pathTop.Freeze();

            s_pathBottom = CreateBottomPath();
            s_pathBottom.Freeze();

            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PuzzlePiece), new FrameworkPropertyMetadata(typeof(PuzzlePiece)));
        }

        public PathGeometry Path
        {
            get => (PathGeometry)GetValue(PathProperty);
            private set => SetValue(PathProperty, value);
        }

        public PuzzlePiecePosition Position
        {
            get => (PuzzlePiecePosition)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        private static PathGeometry CreateBottomPath()
        {
            var segments = new List<PathSegment>();
            // Top edge runs right to left with a V notch down to 3.5 between x 13 and 7, then down
            // the left side and along the flat bottom.
            segments.Add(new LineSegment(new Point(13, 0.5), true));
            segments.Add(new LineSegment(new Point(10, 3.5), true));
            segments.Add(new LineSegment(new Point(7, 0.5), true));
            segments.Add(new LineSegment(new Point(0, 0.5), true));
            segments.Add(new LineSegment(new Point(0, 29.5), true));
            segments.Add(new LineSegment(new Point(20, 29.5), true));

            // isClosed is false, so the right edge from (20, 29.5) back to the start is not drawn.
            var figure = new PathFigure(new Point(20, 0.5), segments, false);
            return new PathGeometry { Figures = { figure } };
        }

        private static PathGeometry CreateMiddlePath()
        {
            var segments = new List<PathSegment>();
            segments.Add(new LineSegment(new Point(13, 0.5), true));
            segments.Add(new LineSegment(new Point(10, 3.5), true));
            segments.Add(new LineSegment(new Point(7, 0.5), true));
            segments.Add(new LineSegment(new Point(0, 0.5), true));
            segments.Add(new LineSegment(new Point(0, 29.5), true));
            // The bottom edge has a V tab down to 32.5 between x 7 and 13, matching the notch at
            // the top.
            segments.Add(new LineSegment(new Point(7, 29.5), true));
            segments.Add(new LineSegment(new Point(10, 32.5), true));
            segments.Add(new LineSegment(new Point(13, 29.5), true));
            segments.Add(new LineSegment(new Point(20, 29.5), true));

            var figure = new PathFigure(new Point(20, 0.5), segments, false);
            return new PathGeometry { Figures = { figure } };
        }

        private static PathGeometry CreateTopPath()
        {
            var segments = new List<PathSegment>();
            // Flat top edge, then the left side and a bottom edge with the same downward tab as
            // the middle piece.
            segments.Add(new LineSegment(new Point(0, 0.5), true));
            segments.Add(new LineSegment(new Point(0, 29.5), true));
            segments.Add(new LineSegment(new Point(7, 29.5), true));
            segments.Add(new LineSegment(new Point(10, 32.5), true));
            segments.Add(new LineSegment(new Point(13, 29.5), true));
            segments.Add(new LineSegment(new Point(20, 29.5), true));

            var figure = new PathFigure(new Point(20, 0.5), segments, false);
            return new PathGeometry { Figures = { figure } };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Path is chosen only here, so it follows the Position set when the template is
            // applied; values outside the three cases leave Path unchanged.
            switch (Position)
            {
                case PuzzlePiecePosition.Bottom: Path = s_pathBottom; break;
                case PuzzlePiecePosition.Middle: Path = s_pathMiddle; break;
                case PuzzlePiecePosition.Top: Path = s_pathTop; break;
            }
        }
    }
}
