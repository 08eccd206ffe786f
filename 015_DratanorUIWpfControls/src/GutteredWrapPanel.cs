/*
 * Lays out children in lines that wrap when the next child no longer fits, in either orientation.
 * HorizontalGutter separates neighbours on a line and VerticalGutter separates lines.
 * MeasureOverride and ArrangeOverride apply the same wrap test to the children's desired sizes, so
 * the lines they compute match. ArrangeOverride passes each finished line to ArrangeLine, which
 * places its children and stretches any marked with the IsFiller attached property. The private
 * UVSize struct maps width and height onto an along-the-line axis U and an across-the-line axis V,
 * so one code path serves both orientations.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.UI.WpfControls
{
    public class GutteredWrapPanel : Panel
    {
        /// <summary>
        /// Gap between neighbouring children along a line, whatever the orientation; it is the
        /// U-axis gap in measure, arrange and filler calculations.
        /// </summary>
        public static readonly DependencyProperty HorizontalGutterProperty =
            DependencyProperty.Register("HorizontalGutter", typeof(double), typeof(GutteredWrapPanel),
                new PropertyMetadata(0.0));
        /// <summary>
        /// Attached flag: during arrange, a child with it set grows to take whatever line space the
        /// children after it do not need.
        /// </summary>
        public static readonly DependencyProperty IsFillerProperty =
            DependencyProperty.RegisterAttached("IsFiller", typeof(bool), typeof(GutteredWrapPanel),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty OrientationProperty =
            StackPanel.OrientationProperty.AddOwner(typeof(GutteredWrapPanel),
                new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure,
                    new PropertyChangedCallback(OnOrientationChanged)));
        /// <summary>
        /// Gap between consecutive lines; it is added only between lines, never before the first or
        /// after the last.
        /// </summary>
        public static readonly DependencyProperty VerticalGutterProperty =
            DependencyProperty.Register("VerticalGutter", typeof(double), typeof(GutteredWrapPanel),
                new PropertyMetadata(0.0));

        /// <summary>
        /// Cached copy of the Orientation value, written by the constructor and
        /// OnOrientationChanged and read by the Orientation getter.
        /// </summary>
        private Orientation _orientation;

        public GutteredWrapPanel()
        {
            // Seeds the cache from the registered default (Horizontal), because
            // OnOrientationChanged runs only when the value changes.
            PropertyMetadata metadata = OrientationProperty.GetMetadata(typeof(GutteredWrapPanel));
            _orientation = (Orientation)metadata.DefaultValue;
        }

        public double HorizontalGutter
        {
            get { return (double)GetValue(HorizontalGutterProperty); }
            set { SetValue(HorizontalGutterProperty, value); }
        }

        public Orientation Orientation
        {
            // Returns the cached field rather than calling GetValue; OnOrientationChanged keeps it
            // in sync.
            get { return _orientation; }
            set { SetValue(OrientationProperty, value); }
        }

        public double VerticalGutter
        {
            get { return (double)GetValue(VerticalGutterProperty); }
            set { SetValue(VerticalGutterProperty, value); }
        }

        /// <summary>
        /// Places children start through end-1 of one line at cross offset v, giving each the line
        /// thickness lineV and advancing offsetU by the child's U size plus HorizontalGutter.
        /// </summary>
        private void ArrangeLine(double v, double lineV, int start, int end, double availableSpace)
        {
            double offsetU = 0.0;
            bool isWidthOrientation = Orientation == Orientation.Horizontal;
            var children = InternalChildren;

            for (int i = start; i < end; i++)
            {
                UIElement child = children[i];

                if (child != null)
                {
                    UVSize size = new UVSize(Orientation, child.DesiredSize.Width, child.DesiredSize.Height);
                    double sizeU = size.U;
                    bool isFiller = GetIsFiller(child);
                    
                    if (isFiller)
                    {
                        // Query how much space the remaining children need together with the gutter
                        double spaceForRemaining = 0.0;

                        // Adds a gutter plus the desired U size for every later child on the line,
                        // so the filler leaves exactly enough room for them.
                        for (int j = i + 1; j < end; j++)
                        {
                            spaceForRemaining += HorizontalGutter + (isWidthOrientation ? children[j].DesiredSize.Width : children[j].DesiredSize.Height);
                        }

                        // Extend filler to the available space (minus the size of the remaining children and our own size)
                        double fillerExtraSpace = availableSpace - offsetU - sizeU - spaceForRemaining;
                        
                        // Example: availableSpace 300, offsetU 0, filler 50, two later children of
                        // 60 and gutter 10 give spaceForRemaining 140 and extra 110, so the filler
                        // becomes 160 and the line totals 300. If the extra is not positive, the
                        // filler keeps its desired size.
                        if (fillerExtraSpace > 0)
                        {
                            sizeU += fillerExtraSpace;
                        }
                    }
                    // If it seems the last element may get cut off due to rounding errors / slightly wider gap between children
                    // and the control having the white background, trim down the whole line (last element) by a little bit
                    else if (i == end - 1 && sizeU > availableSpace - offsetU - 20)
                    {
                        // Example: availableSpace 300, offsetU 200, last child 95: 95 > 80, so it
                        // becomes 100 and ends flush with the edge. A child wider than the whole
                        // line, arranged alone, is clamped to the line width here too.
                        sizeU = availableSpace - offsetU;
                    }

                    // Maps U and V back to x, y, width and height for the current orientation.
                    child.Arrange(new Rect(isWidthOrientation ? offsetU : v, isWidthOrientation ? v : offsetU, isWidthOrientation ? sizeU : lineV, isWidthOrientation ? lineV : sizeU));
                    offsetU += sizeU + HorizontalGutter;
                }
            }
        }

        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((GutteredWrapPanel)d)._orientation = (Orientation)e.NewValue;
        }

        /// <summary>
        /// Recomputes the wrap over the desired sizes from MeasureOverride. Example: width 300,
        /// children 100 each, gutter 10: the line reaches 210 after two children, and the third
        /// would make 320, so the first two are arranged and the third starts a new line.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            int start = 0;
            double v = 0.0;
            UVSize lineSize = new UVSize(Orientation);
            UVSize arrangeSize = new UVSize(Orientation, finalSize.Width, finalSize.Height);
            var children = InternalChildren;
            int count = children.Count;

            for (int i = 0; i < count; i++)
            {
                UIElement child = children[i];

                if (child != null)
                {
                    UVSize childSize = new UVSize(Orientation, child.DesiredSize.Width, child.DesiredSize.Height);
                    double newLineU = lineSize.U + childSize.U;

                    // A gutter is added only when the line already holds content, so the first
                    // child on a line gets none.
                    if (lineSize.U > 0.0)
                    {
                        newLineU += HorizontalGutter;
                    }

                    // The line is full: it is arranged as it stands, and the current child starts
                    // the next line after the line's thickness plus VerticalGutter.
                    if (arrangeSize.U < newLineU)
                    {
                        ArrangeLine(v, lineSize.V, start, i, arrangeSize.U);
                        v += lineSize.V + VerticalGutter;
                        lineSize = childSize;
                        start = i;

                        // A child wider than the whole arrange width is arranged alone on its own
                        // line, and an empty line starts after it.
                        if (arrangeSize.U < childSize.U)
                        {
                            ArrangeLine(v, childSize.V, i, i + 1, arrangeSize.U);
                            v += childSize.V + VerticalGutter;
                            lineSize = new UVSize(Orientation);
                            start = i + 1;
                        }
                    }
                    else
                    {
                        // The child fits: the line grows by its U size, and the line thickness is
                        // the largest V seen so far.
                        lineSize.U = newLineU;
                        lineSize.V = Math.Max(childSize.V, lineSize.V);
                    }
                }
            }

            // Arranges the last, unfinished line, unless an oversized child has already consumed
            // everything.
            if (start < count)
            {
                ArrangeLine(v, lineSize.V, start, count, arrangeSize.U);
            }

            // The panel always claims the full final size, whatever the lines used.
            return finalSize;
        }

        public static bool GetIsFiller(UIElement element)
        {
            return (bool)element.GetValue(IsFillerProperty);
        }

        /// <summary>
        /// Returns the widest line in U and, in V, the summed line thicknesses plus VerticalGutter
        /// between lines, using the same wrap rule as ArrangeOverride.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            UVSize lineSize = new UVSize(Orientation);
            UVSize measureSize = new UVSize(Orientation);
            UVSize internalSize = new UVSize(Orientation, constraint.Width, constraint.Height);
            Size childConstraint = constraint;
            var children = InternalChildren;

            for (int i = 0, count = children.Count; i < count; i++)
            {
                UIElement child = children[i];

                if (child != null)
                {
                    // Each child is measured against the panel's full constraint, not the space
                    // left on the current line.
                    child.Measure(childConstraint);
                    UVSize childSize = new UVSize(Orientation, child.DesiredSize.Width, child.DesiredSize.Height);
                    double newLineU = lineSize.U + childSize.U;

                    if (lineSize.U > 0.0)
                    {
                        newLineU += HorizontalGutter;
                    }

                    if (internalSize.U < newLineU)
                    {
                        // Closes the current line: measure U keeps the widest line, and V adds a
                        // gutter only when a line has already been counted.
                        measureSize.U = Math.Max(lineSize.U, measureSize.U);

                        if (measureSize.V > 0.0)
                        {
                            measureSize.V += VerticalGutter;
                        }

                        measureSize.V += lineSize.V;
                        lineSize = childSize;

                        // An oversized child adds its own line, but no VerticalGutter is put
                        // between that line and the one before it.
                        if (internalSize.U < childSize.U)
                        {
                            measureSize.U = Math.Max(childSize.U, measureSize.U);
                            measureSize.V += childSize.V;
                            lineSize = new UVSize(Orientation);
                        }
                    }
                    else
                    {
                        lineSize.U = newLineU;
                        lineSize.V = Math.Max(childSize.V, lineSize.V);
                    }
                }
            }

            // Counts the last line only if it has non-zero thickness.
            if (lineSize.V > 0.0)
            {
                measureSize.U = Math.Max(lineSize.U, measureSize.U);

                if (measureSize.V > 0.0)
                {
                    measureSize.V += VerticalGutter;
                }

                measureSize.V += lineSize.V;
            }

            // Converts U and V back to width and height for the panel's orientation.
            return new Size(measureSize.Width, measureSize.Height);
        }

        public static void SetIsFiller(UIElement element, bool value)
        {
            element.SetValue(IsFillerProperty, value);
        }

        /// <summary>
        /// Horizontal maps U to width and V to height; Vertical swaps them.
        /// </summary>
        private struct UVSize
        {
            private Orientation _orientation;
            internal double U;
            internal double V;

            internal UVSize(Orientation orientation)
            {
                U = V = 0.0;
                _orientation = orientation;
            }

            internal UVSize(Orientation orientation, double width, double height)
            {
                // Both fields are assigned before the Width and Height setters run, as a struct
                // constructor must fully assign fields before using its own members.
                U = V = 0.0;
                _orientation = orientation;
                Width = width;
                Height = height;
            }

            internal double Height
            {
                // Height reads V when Horizontal and U otherwise; Width below is the mirror image.
                get { return _orientation == Orientation.Horizontal ? V : U; }
                set
                {
                    if (_orientation == Orientation.Horizontal)
                    {
                        V = value;
                    }
                    else
                    {
                        U = value;
                    }
                }
            }

            internal double Width
            {
                get { return _orientation == Orientation.Horizontal ? U : V; }
                set
                {
                    if (_orientation == Orientation.Horizontal)
                    {
                        U = value;
                    }
                    else
                    {
                        V = value;
                    }
                }
            }
        }
    }
}
