/*
 * Shows a read-only Text value as plain TextBlocks stacked vertically, with the same small
 * triangular corner marker as the flow-document display. Setting Value runs ValueOnChanged, which
 * passes only Text values on to OnNewValue. OnNewValue rebuilds the stack as one TextBlock for a
 * single inline, or as one TextBlock per paragraph. ConvertParagraph and ConvertRun map each
 * inline to a Run and apply only the style values the inline sets, so unset values fall back to
 * 11-point text in the fallback family. The stack and marker are manual children, so the logical,
 * visual, measure and arrange overrides must all cover the same two.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Library;

namespace Dratanor.Oak.UI.Controls
{
    public sealed class TextContentDisplay2 : FrameworkElement
    {
        private const double c_cornerSize = 5.0;
        /// <summary>
        /// Font family given to every TextBlock and passed to the font converter as its fallback.
        /// </summary>
        private readonly FontFamily _fallbackFontFamily;
        /// <summary>
        /// A margin of 1 on the left and 2 on the right insets every paragraph from the edges.
        /// </summary>
        private readonly StackPanel _stack;
        private Polygon _cornerMarker;

        public TextContentDisplay2()
        {
            _fallbackFontFamily = new FontFamily("Calibri");

            _stack = new StackPanel
            {
                Orientation = Orientation.Vertical,
                Margin = new Thickness(1, 0, 2, 0),
            };

            AddLogicalChild(_stack);
            AddVisualChild(_stack);

            // Layout rounding snaps the marker's bounds to device pixels.
            _cornerMarker = new Polygon
            {
                UseLayoutRounding = true,
            };
            _cornerMarker.SetBinding(Polygon.FillProperty, new Binding
            {
                Path = new PropertyPath(nameof(CornerMarker)),
                Source = this
            });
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
            typeof(TextContentDisplay2),
            new PropertyMetadata(default(Brush)));

        public Brush CornerMarker
        {
            get => (Brush)GetValue(CornerMarkerProperty);
            set => SetValue(CornerMarkerProperty, value);
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                yield return _stack;
                yield return _cornerMarker;
            }
        }

        /// <summary>
        /// Builds one TextBlock per paragraph, with the inlines turned into Runs in their original
        /// order.
        /// </summary>
        private TextBlock ConvertParagraph(Dratanor.Data.Infrastructure.Paragraph paragraph)
        {
            var rv = new TextBlock
            {
                FontSize = 11.0,
                FontFamily = _fallbackFontFamily
            };
            rv.Inlines.AddRange(paragraph.Inlines.Select(ConvertRun));
            return rv;
        }

        private Run ConvertRun(IInline run)
        {
            // The Run text is the inline's plain text. Each style value left unset is skipped, so
            // the Run inherits that value from its TextBlock.
            var rv = new Run(run.ToPlainText());
            if (run.TextStyle.FontFamily != null)
            {
                rv.FontFamily = Converters.FontFamilyConverter.Convert(run.TextStyle.FontFamily, _fallbackFontFamily);
            }

            if (run.TextStyle.FontSize.HasValue)
            {
                rv.FontSize = run.TextStyle.FontSize.Value;
            }

            if (run.TextStyle.IsBold.HasValue)
            {
                // An explicit false sets Normal, which overrides any weight inherited from the
                // parent.
                rv.FontWeight = run.TextStyle.IsBold.Value ? FontWeights.Bold : FontWeights.Normal;
            }

            if (run.TextStyle.IsItalic.HasValue)
            {
                rv.FontStyle = run.TextStyle.IsItalic.Value ? FontStyles.Italic : FontStyles.Normal;
            }

            return rv;
        }

        private void OnNewValue(Text text)
        {
            // Children are rebuilt from scratch each time; nothing is reused between values.
            _stack.Children.Clear();

            if (text.IsSingleInline(out var singleInline))
            {
                var run = ConvertRun(singleInline);

                // Number runs are right-aligned, and any other single inline is left-aligned.
                _stack.Children.Add(new TextBlock
                {
                    FontSize = 11.0,
                    FontFamily = _fallbackFontFamily,
                    TextAlignment = singleInline is NumberRun ? TextAlignment.Right : TextAlignment.Left,
                    Inlines = { run },
                });
            }
            else
            {
                // Every block must be a Paragraph, because Cast throws InvalidCastException on any
                // other block type.
                foreach (var paragraph in text.Blocks.Cast<Dratanor.Data.Infrastructure.Paragraph>().Select(ConvertParagraph))
                {
                    _stack.Children.Add(paragraph);
                }
            }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value),
            typeof(Text),
            typeof(TextContentDisplay2),
            new FrameworkPropertyMetadata(default(Text), ValueOnChanged));

        public Text Value
        {
            get => (Text)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Index 0 is the stack and index 1 is the marker, so the marker draws on top.
        /// </summary>
        protected override int VisualChildrenCount => 2;

        private static void ValueOnChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is TextContentDisplay2 textContentDisplay)
            {
                // Null or non-Text values return here, so the stack keeps what it last showed.
                if (dependencyPropertyChangedEventArgs.NewValue is Text textVisuals)
                {
                    textContentDisplay.OnNewValue(textVisuals);
                }
            }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            {
                // Same top-right placement as the flow-document display, but shifted half a unit
                // right: for a width of 100 the marker spans x 95.5 to 100.5.
                _cornerMarker.Arrange(new Rect(arrangeSize.Width - c_cornerSize + 0.5, 0, c_cornerSize, c_cornerSize));
            }

            _stack.Arrange(new Rect(arrangeSize));

            return arrangeSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index == 0)
            {
                return _stack;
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
            _stack.Measure(constraint);
            // Only the stack's size is reported; the marker overlaps it.
            return _stack.DesiredSize;
        }
    }
}
