/*
 * Shows a read-only Text value inside a FlowDocumentScrollViewer and draws a small triangular
 * marker in its top-right corner. Setting Value runs ValueOnChanged, which hands the new Text to
 * OnNewValue; that method fills the viewer's FlowDocument through the converter, or empties it on
 * null. Both children are added by hand as logical and visual children, so LogicalChildren,
 * VisualChildrenCount, GetVisualChild, MeasureOverride and ArrangeOverride must all agree on the
 * same two elements. The viewer gets a shared, stripped-down style that hides scroll bars and
 * turns off focus and selection. Wheel input is re-raised from this element so that ancestors
 * scroll instead of the viewer.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Library;
using Dratanor.Oak.UI.Converters;

namespace Dratanor.Oak.UI.Controls
{
    public sealed class TextContentDisplay : FrameworkElement
    {
        /// <summary>
        /// Edge length of the corner triangle, used for its points, its measure size and its
        /// arrange rectangle, so all three change together.
        /// </summary>
        private const   double           c_cornerSize = 5.0;
        /// <summary>
        /// Built on the first read of DefaultElementStyle and then shared by every instance.
        /// </summary>
        private static  Style            s_defaultElementStyle;
        private         Polygon          _cornerMarker;
        private         FlowDocumentScrollViewer _editor;

        public static Style DefaultElementStyle
        {
            get
            {
                // Builds the style once; later reads return the same sealed instance.
                if (s_defaultElementStyle is null)
                {
                    var background = new SolidColorBrush(Color.FromArgb(255,255,255,235));
                    background.Freeze();
                    var style = new Style(typeof(FlowDocumentScrollViewer))
                    {
                        Setters =
                        {
                            new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                            new Setter(VerticalAlignmentProperty, VerticalAlignment.Stretch),
                            new Setter(FlowDocumentScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden),
                            new Setter(FlowDocumentScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden),
                            new Setter(FocusableProperty, false)
                        }
                    };

                    // Replaces the viewer's whole template with a single ScrollViewer.
                    // FlowDocumentScrollViewer looks up the PART_ContentHost name to host its
                    // document, so renaming it leaves the document with nowhere to render.
                    var template = new ControlTemplate(typeof(FlowDocumentScrollViewer));
                    var contentHost = new FrameworkElementFactory(typeof(ScrollViewer), "PART_ContentHost");
                    contentHost.SetValue(ScrollViewer.CanContentScrollProperty, true);
                    contentHost.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
                    contentHost.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
                    contentHost.SetValue(UidProperty, "ScrollViewer_8");
                    contentHost.SetValue(FocusableProperty, false);
                    template.VisualTree = contentHost;

                    // Sealing makes the template read-only before it is reused by every control
                    // that takes this style.
                    template.Seal();

                    // OverridesDefaultStyle keeps the theme style from contributing its own
                    // setters or template alongside these ones.
                    style.Setters.Add(new Setter(OverridesDefaultStyleProperty, true));
                    style.Setters.Add(new Setter(Control.TemplateProperty, template));

                    var flowStyle = new Style(typeof(FlowDocument));
                    // Documents inside the viewer pick up this style by type from the viewer
                    // style's resources. Their background follows the Background of the nearest
                    // enclosing FlowDocumentScrollViewer.
                    flowStyle.Setters.Add(new Setter(FlowDocument.BackgroundProperty, new Binding
                    {
                        Path = new PropertyPath(Control.BackgroundProperty),
                        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(FlowDocumentScrollViewer), 1)
                    }));
                    flowStyle.Setters.Add(new Setter(FlowDocument.PagePaddingProperty, new Thickness(5,1,5,1)));
                    flowStyle.Setters.Add(new Setter(FlowDocument.FontFamilyProperty, new FontFamily("Calibri")));
                    flowStyle.Setters.Add(new Setter(FlowDocument.FontSizeProperty, 11.0));
                    flowStyle.Setters.Add(new Setter(FlowDocument.LineHeightProperty, 1.0));

                    flowStyle.Seal();
                    style.Resources.Add(typeof(FlowDocument), flowStyle);

                    style.Seal();
                    s_defaultElementStyle = style;
                }
                return s_defaultElementStyle;
            }
        }

        public TextContentDisplay()
        {
            // Selection is off here and focus is off through the style, so the viewer only
            // displays.
            _editor = new FlowDocumentScrollViewer
            {
                Style = DefaultElementStyle,
                IsSelectionEnabled = false,
            };
            AddLogicalChild(_editor);
            AddVisualChild(_editor);

            _cornerMarker = new Polygon();
            // Fill follows CornerMarker; with the default null brush the triangle paints nothing.
            _cornerMarker.SetBinding(Polygon.FillProperty, new Binding
            {
                Path = new PropertyPath(nameof(CornerMarker)),
                Source = this
            });
            // Right triangle with its right angle at the top-right, at (0,0), (5,0) and (5,5).
            _cornerMarker.Points = new PointCollection
            {
                new Point(0.0, 0.0),
                new Point(c_cornerSize, 0.0),
                new Point(c_cornerSize, c_cornerSize),
            };

            AddLogicalChild(_cornerMarker);
            AddVisualChild(_cornerMarker);
        }

        public static readonly DependencyProperty CornerMarkerProperty = DependencyProperty.Register(
            nameof(CornerMarker),
            typeof(Brush),
            typeof(TextContentDisplay),
            new PropertyMetadata(default(Brush)));

        public Brush CornerMarker
        {
            get => (Brush)GetValue(CornerMarkerProperty);
            set => SetValue(CornerMarkerProperty, value);
        }

        /// <summary>
        /// Must list the same two children that the constructor adds.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                yield return _editor;
                yield return _cornerMarker;
            }
        }

        private void OnNewValue(Text value)
        {
            // Reuses the current document when one exists, so the viewer keeps a single
            // FlowDocument across value changes.
            var document = _editor.Document ?? new FlowDocument();
            if (value is null)
            {
                // A null value empties the document rather than removing it.
                document.Blocks.Clear();
            }
            else
            {
                TextContentToFlowDocumentConverter.ConvertToFlowDocument(document, value);
            }

            _editor.Document = document;
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value),
            typeof(Text),
            typeof(TextContentDisplay),
            new FrameworkPropertyMetadata(default(Text), ValueOnChanged));

        public Text Value
        {
            get => (Text)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Fixed at two. Index 0 is the viewer and index 1 is the marker, so the marker renders on
        /// top.
        /// </summary>
        protected override int VisualChildrenCount => 2;

        private static void ValueOnChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is TextContentDisplay textContentDisplay)
            {
                // A new value that is not a Text becomes null here, which clears the document.
                var visuals = dependencyPropertyChangedEventArgs.NewValue as Text;
                textContentDisplay.OnNewValue(visuals);
            }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Pins the marker to the top-right corner. For a width of 100 it covers x 95 to 100
            // and y 0 to 5, over the viewer, which fills the whole area.
            _cornerMarker.Arrange(new Rect(arrangeSize.Width - c_cornerSize, 0, c_cornerSize, c_cornerSize));
            _editor.Arrange(new Rect(arrangeSize));
            return arrangeSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index == 0)
            {
                return _editor;
            }
            if (index == 1)
            {
                return _cornerMarker;
            }

            throw new ArgumentOutOfRangeException(nameof(index));
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _cornerMarker.Measure(new Size(c_cornerSize, c_cornerSize));
            _editor.Measure(constraint);
            // Only the viewer's size is reported; the marker overlaps it and adds nothing.
            return _editor.DesiredSize;
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // Marking the preview handled also stops the inner ScrollViewer from scrolling. The
            // new MouseWheel event starts at this element and bubbles to ancestors with the same
            // delta.
            e.Handled = true;
            RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = this
            });
        }
    }
}
