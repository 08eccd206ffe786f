/*
 * Hosts a RichTextBox and an empty adorner control as its two visual children, and keeps a Text
 * value and the editor's FlowDocument in step in both directions. Setting Value rebuilds the
 * document, or clears it and makes it read-only on null. Typing parses the document back into
 * Value. _currentValue and IsEqualToCurrentValue stop each direction from echoing into the other.
 * TextStyle sets the document's font, colours, alignment and paragraph spacing and the caret
 * brush. Enter is caught in the preview phase and re-raised as KeyDown, so AcceptsReturn and an
 * optional hotkey listener decide when a paragraph break is inserted. Layout shifts the editor out
 * by the page padding and, when width is unbounded, sizes it to the widest measured line.
 */
using Paragraph = System.Windows.Documents.Paragraph;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Input;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Labeling;
using Dratanor.Oak.UI.Attachers;
using Dratanor.Oak.UI.Converters;
using static System.Environment;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// A class for editing RichTextBoxes
    /// </summary>
    public sealed class TextContentEditor : FrameworkElement
    {
        #region Public fields

        /// <summary>
        /// Read with HasFlag in OnKeyDown and OnHotkeyPressed, and switched on in OnPreviewKeyDown;
        /// with the AcceptsReturn value the Enter key is passed straight to the inner RichTextBox,
        /// which itself accepts returns.
        /// </summary>
        public static readonly DependencyProperty AcceptsReturnProperty = DependencyProperty.Register("AcceptsReturn",
            typeof(AcceptsReturnBehaviour), typeof(TextContentEditor),
            new PropertyMetadata(AcceptsReturnBehaviour.LineBreakOnShiftOrAltEnter));

        public static readonly DependencyProperty AcceptsTabProperty = DependencyProperty.Register("AcceptsTab",
            typeof(bool), typeof(TextContentEditor), new PropertyMetadata(false));

        /// <summary>
        /// Changing the listener runs OnHotkeyListenerChanged, which unsubscribes from the old
        /// listener before subscribing to the new one.
        /// </summary>
        public static readonly DependencyProperty HotkeyListenerProperty =
            DependencyProperty.Register("HotkeyListener", typeof(IHotkeyListener), typeof(TextContentEditor),
                new FrameworkPropertyMetadata(null, OnHotkeyListenerChanged));

        public static readonly DependencyProperty SpellCheckEnabledProperty = DependencyProperty.Register(
            "SpellCheckEnabled", typeof(bool), typeof(TextContentEditor), new PropertyMetadata(false));

        /// <summary>
        /// Each change runs OnNewTextStyle, which updates the caret and restyles the current
        /// document in place.
        /// </summary>
        public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register(
            "TextStyle", typeof(LabelEditTextStyle), typeof(TextContentEditor),
            new FrameworkPropertyMetadata(LabelEditTextStyle.Empty,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange
                | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Journal,
                TextStyleOnChanged, null, true, UpdateSourceTrigger.Explicit));

        /// <summary>
        /// Binds two-way by default and updates its source on lost focus, so text typed in the
        /// editor reaches a bound source only when focus leaves. Every change goes through
        /// OnNewValue.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(Text),
            typeof(TextContentEditor),
            new FrameworkPropertyMetadata(default(Text),
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange
                | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal,
                ValueOnChanged, null, true, UpdateSourceTrigger.LostFocus));
        #endregion

        /// <summary>
        /// Padding for Page where lines and paragraph starts. Koefficient - 7,875 twips/points.
        ///
        /// Distances are expressed in twips and are converted into WPF's equivalent device-independent
        /// unit: Device-independent pixels.
        /// Conversion Factor: 1 device independent unit = 7.8125 twips. (Assume 96 device-independent units
        /// to the inch)
        ///
        /// FlowDocument.PagePadding by default has 96px, means by default we have 0.1049*96= 10,0704см
        /// left padding. For example left padding in Reflectormenu by Microsoft has 1.9см, means we should
        /// set PagePadding = (Desired size in sm/(0.1049*96)*96.
        ///
        /// For example: Reflection by Mircosoft has a left padding = 1.9см -> PagePadding = 1.9/0.1049.
        /// (Copied from: http://wpftutorial.net/FlowDocument.html)
        /// </summary>
        private static Thickness s_pagePadding = new Thickness(5, 1, 5, 1);

        #region Private fields

        /// <summary>
        /// Set by MeasureOverride (0 for a finite width, 16 for an unbounded one) and read by
        /// ArrangeOverride to widen the editor and, for right or centred text, shift it left.
        /// </summary>
        private double _additionalWidth;
        private FlowDocumentEditorAdorner _adorner;
        /// <summary>
        /// The last Text either pushed into the document or parsed out of it; both directions
        /// compare against it to skip no-op updates.
        /// </summary>
        private Text _currentValue;
        private RichTextBox _editor;

        private EventListener _listener;
        /// <summary>
        /// Supplies a different number on every arrange pass for the editor's
        /// RichTextBoxCacheBreakProperty.
        /// </summary>
        private Random _random = new Random();
        /// <summary>
        /// Receives one TextEditorSelection per non-empty selection change; subscribers only see
        /// selections made after they subscribe.
        /// </summary>
        private Subject<TextEditorSelection> _selectionSubject = new Subject<TextEditorSelection>();
        private static Style s_defaultEditingElementStyle;

        /// <summary>
        /// Built on first use and cached in the static field, so every instance shares one sealed
        /// style.
        /// </summary>
        private static Style DefaultEditorStyle
        {
            get
            {
                if (s_defaultEditingElementStyle != null)
                {
                    return s_defaultEditingElementStyle;
                }

                // Zero border and padding plus a transparent background let OnRender's background
                // rectangle show through behind the text.
                Style style = new Style(typeof(RichTextBox))
                {
                    Setters =
                    {
                        new Setter(Control.BorderThicknessProperty, new Thickness(0)),
                        new Setter(Control.PaddingProperty, new Thickness(0)),
                        new Setter(MarginProperty, new Thickness(1, 1, 1, 1)),
                        new Setter(Control.BackgroundProperty, Brushes.Transparent),
                        new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                        new Setter(VerticalAlignmentProperty, VerticalAlignment.Stretch),
                        new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center),
                        new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Right),
                        new Setter(TextBoxBase.SelectionBrushProperty, Brushes.Black),
                        new Setter(TextBoxBase.SelectionOpacityProperty, 0.2),
                        new Setter(TextBoxBase.CaretBrushProperty, Brushes.Black),
                    }
                };

                // Added to the style's resources keyed by type, so it applies implicitly to the
                // editor's FlowDocument.
                Style documentStyle = new Style(typeof(FlowDocument));
                documentStyle.Setters.Add(new Setter(FlowDocument.PagePaddingProperty, s_pagePadding));
                documentStyle.Setters.Add(new Setter(FlowDocument.LineHeightProperty, 1.0));
                documentStyle.Seal();

                style.Resources.Add(typeof(FlowDocument), documentStyle);

                Style paragraphStyle = new Style(typeof(Paragraph));
                // Binds each paragraph's margin to that paragraph's own ParagraphSpacing attached
                // property through the converter; ApplyTextStyleToDocument writes that property on
                // the document.
                Binding paragraphSpacingBinding = new Binding
                {
                    Path = new PropertyPath(FlowDocumentAttachedProperties.ParagraphSpacingProperty),
                    RelativeSource = new RelativeSource(RelativeSourceMode.Self),
                    Converter = new Oak.UI.Converters.ParagraphSpacingConverter()
                };
                paragraphStyle.Setters.Add(new Setter(Block.MarginProperty, paragraphSpacingBinding));
                paragraphStyle.Seal();

                style.Resources.Add(typeof(Paragraph), paragraphStyle);

                // Sealing makes the style immutable, which is required before it can be shared
                // through the static cache.
                style.Seal();

                s_defaultEditingElementStyle = style;
                return style;
            }
        }

        #endregion

        /// <summary>
        /// Children are added in the same order GetVisualChild returns them: the editor at index 0
        /// and the adorner at index 1.
        /// </summary>
        public TextContentEditor()
        {
            // We have to manually resolve our style, otherwise we will get "The current type, Dratanor.Oak.UI.Controls.FlowDocumentEditorAdorner, is not resolvable because it has an x:Key" error
            // http://stackoverflow.com/questions/910963/wpf-error-the-current-type-is-not-resolvable-because-it-has-an-x-key
            _editor = new RichTextBox()
            {
                Style = DefaultEditorStyle,
                AcceptsReturn = true
            };
            // The control can take focus but is skipped by Tab; OnGotFocus forwards any focus it
            // receives to the inner editor.
            Focusable = true;
            this.SetValue(KeyboardNavigation.IsTabStopProperty, false);
            _adorner = new FlowDocumentEditorAdorner();
            AddLogicalChild(_editor);
            AddLogicalChild(_adorner);
            AddVisualChild(_editor);
            AddVisualChild(_adorner);
            // One-way bindings push AcceptsTab and SpellCheckEnabled from this control down to the
            // editor; changes made on the editor do not flow back.
            _editor.SetBinding(TextBoxBase.AcceptsTabProperty, new Binding("AcceptsTab")
                { Source = this, Mode = BindingMode.OneWay });
            _editor.SetBinding(SpellCheck.IsEnabledProperty, new Binding("SpellCheckEnabled")
                { Source = this, Mode = BindingMode.OneWay });
            _editor.TextChanged += EditorOnTextChanged;
            _editor.SelectionChanged += EditorOnSelectionChanged;
            Formatting = new RichTextBoxFormattingService(_editor);
        }

        #region Public properties

        public AcceptsReturnBehaviour AcceptsReturn
        {
            get { return (AcceptsReturnBehaviour)GetValue(AcceptsReturnProperty); }
            set { SetValue(AcceptsReturnProperty, value); }
        }

        public bool AcceptsTab
        {
            get { return (bool)GetValue(AcceptsTabProperty); }
            set { SetValue(AcceptsTabProperty, value); }
        }

        /// <summary>
        /// Exposes the inner box directly, so callers can change its document or selection outside
        /// the Value path.
        /// </summary>
        public RichTextBox Editor { get { return _editor; } }

        public ITextContentFormattingService Formatting { get; }

        public IHotkeyListener HotkeyListener
        {
            get { return (IHotkeyListener)GetValue(HotkeyListenerProperty); }
            set { SetValue(HotkeyListenerProperty, value); }
        }

        public IObservable<TextEditorSelection> SelectionChanged { get { return _selectionSubject; } }

        public bool SpellCheckEnabled
        {
            get { return (bool)GetValue(SpellCheckEnabledProperty); }
            set { SetValue(SpellCheckEnabledProperty, value); }
        }

        public LabelEditTextStyle TextStyle
        {
            get { return (LabelEditTextStyle)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }

        public Text Value
        {
            get { return (Text)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion

        /// <summary>
        /// Any selected text is deleted first, so a break replaces the selection as typing would.
        /// The caret then moves to the pointer returned by InsertParagraphBreak, the start of the
        /// new paragraph. The edit raises TextChanged, which updates Value.
        /// </summary>
        private void AppendNewLine()
        {
            if (!_editor.Selection.IsEmpty)
            {
                _editor.Selection.Text = "";
            }

            TextPointer pointer = _editor.CaretPosition.InsertParagraphBreak();
            _editor.CaretPosition = pointer;
        }

        /// <summary>
        /// A null style leaves the document untouched. The default foreground is the high-contrast
        /// colour of the background, or black when there is no background. A foreground colour is
        /// used only when it is not flagged as high-contrast. For example, a style with a
        /// background and a high-contrast foreground gets the background's high-contrast colour as
        /// text colour, and the document is marked high-contrast.
        /// </summary>
        private void ApplyTextStyleToDocument(LabelEditTextStyle style, FlowDocument flowDocument)
        {
            if (style == null)
            {
                return;
            }
            Brush defaultForegroundBrush = style.BackgroundColor.HasValue ?
                new SolidColorBrush(style.BackgroundColor.Value.GetHighContrastColor().ToWpf()) : Brushes.Black;

            flowDocument.FontFamily = style.FontFamily != null
                ? Oak.UI.Converters.FontFamilyConverter.Convert(style.FontFamily, new FontFamily("Calibri")) : new FontFamily("Calibri");
            // A missing font size falls back to 11.
            flowDocument.FontSize = style.FontSize ?? 11;
            flowDocument.Foreground = style.ForegroundColor.HasValue && !style.ForegroundColor.Value.IsHighContrast
                ? new SolidColorBrush(style.ForegroundColor.Value.Color.ToWpf()) : defaultForegroundBrush;
            flowDocument.FontWeight = style.IsBold.GetValueOrDefault(false) ? FontWeights.Bold : FontWeights.Normal;
            flowDocument.FontStyle = style.IsItalic.GetValueOrDefault(false) ? FontStyles.Italic : FontStyles.Normal;
            // Underline is set on the document through the Inline attached property; with no
            // underline an empty collection is written, so a previous underline is removed.
            flowDocument.SetValue(Inline.TextDecorationsProperty,
                style.IsUnderline.GetValueOrDefault(false) ? TextDecorations.Underline : new TextDecorationCollection());
            FlowDocumentAttachedProperties.SetHighContrastProperty(flowDocument,
                style.ForegroundColor.HasValue && style.ForegroundColor.Value.IsHighContrast);

            // The style's alignment is cast through its integer value, so its members must share
            // TextAlignment's numbering; a missing alignment gives 0, which is TextAlignment.Left.
            TextAlignment alignment = (TextAlignment)(style.HorizontalAlignment.HasValue
                ? (int)style.HorizontalAlignment.Value : 0);
            flowDocument.TextAlignment = alignment;
            FlowDocumentAttachedProperties.SetParagraphSpacingProperty(flowDocument, style.ParagraphSpacing);
        }

        /// <summary>
        /// A null listener is ignored. The subscription goes through the listener helper's weak
        /// subscribe.
        /// </summary>
        private void AttachListener(IHotkeyListener source)
        {
            if (source == null)
            {
                return;
            }
            _listener.SubscribeWeak<IHotkeyListener, HotkeyPressedEventArgs>(source.HotkeyPressed, OnHotkeyPressed);
        }

        /// <summary>
        /// Mirrors AttachListener: a null listener is ignored, otherwise the same handler is
        /// unsubscribed.
        /// </summary>
        private void DetachListener(IHotkeyListener source)
        {
            if (source == null)
            {
                return;
            }
            _listener.Unsubscribe<IHotkeyListener, HotkeyPressedEventArgs>(source.HotkeyPressed, OnHotkeyPressed);
        }

        /// <summary>
        /// Both ends are moved forward to insertion positions so the check below compares real text
        /// positions. Only a positive distance, meaning a non-empty selection, is published. A
        /// collapsed caret publishes nothing. The rectangle is that of the first selected
        /// character.
        /// </summary>
        private void EditorOnSelectionChanged(object sender, RoutedEventArgs e)
        {
            TextPointer start = _editor.Selection.Start.GetInsertionPosition(LogicalDirection.Forward);
            TextPointer end = _editor.Selection.End.GetInsertionPosition(LogicalDirection.Forward);
            
            if (start.GetOffsetToPosition(end) > 0)
            {
                Rect rect = start.GetCharacterRect(LogicalDirection.Forward);
                // Rect.Empty holds infinite and negative values, so it is replaced with a zero
                // rectangle before subscribers receive it.
                if (rect.IsEmpty)
                {
                    rect = new Rect(0, 0, 0, 0);
                }
                _selectionSubject.OnNext(new TextEditorSelection(rect));
            }
        }

        private void EditorOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // readonly editing event will activate exception
            if (_editor.IsReadOnly)
            {
                return;
            }

            // The whole document is parsed on every text change, so the cost grows with the
            // document's length.
            Text parsedValue = TextContentToFlowDocumentConverter.ConvertFromFlowDocument(_editor.Document);

            if (IsEqualToCurrentValue(parsedValue))
            {
                return;
            }

            // _currentValue is updated before Value. ValueOnChanged then reaches OnNewValue, sees
            // an equal value and returns without rebuilding the document, which would otherwise
            // move the caret to the end on every keystroke.
            _currentValue = parsedValue;
            Value = _currentValue;

            // Edited content can change the desired size, for example when the control is sized to
            // its text.
            InvalidateMeasure();
        }

        /// <summary>
        /// Comparing text content without container's properties (ignoring container part of ContentConfig)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsEqualToCurrentValue(Text value)
        {
            // Two nulls count as equal and a null against a non-null value does not. Otherwise
            // only the value, text style and value format parts of the data are compared.
            if (_currentValue == null)
            {
                return value == null;
            }
            if (value == null)
            {
                return false;
            }
            return _currentValue.IsDataEqual(value, ContentConfig.Value | ContentConfig.TextStyle | ContentConfig.ValueFormat);
        }

        /// <summary>
        /// Requires the paragraph to have been laid out. At each line start the edge of the
        /// preceding character gives the right end of the line above. The final line uses
        /// ContentEnd. The result is the widest right edge minus the left of the first character.
        /// Example: lines ending at 120 and 180 with the first character at 5 give 175.
        /// </summary>
        private static double MeasureParagraphWidth(Paragraph paragraph)
        {
            double max = 0;

            TextPointer end = paragraph.ContentEnd;
            TextPointer line = paragraph.ContentStart;

            Rect lineRect = line.GetCharacterRect(LogicalDirection.Backward);
            double left = lineRect.Left;

            while (true)
            {
                TextPointer pointer = line.GetLineStartPosition(1);
                if (pointer == null)
                {
                    lineRect = end.GetCharacterRect(LogicalDirection.Backward);
                    max = Math.Max(max, lineRect.Right);
                    break;
                }
                line = pointer;
                lineRect = pointer.GetInsertionPosition(LogicalDirection.Backward)
                    .GetCharacterRect(LogicalDirection.Backward);
                max = Math.Max(max, lineRect.Right);
            }

            return max - left;
        }

        /// <summary>
        /// Forwards the old and new values to the instance overload; a non-listener value arrives
        /// as null and is skipped by Attach and Detach.
        /// </summary>
        private static void OnHotkeyListenerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var textContentEditor = dependencyObject as TextContentEditor;
            if (textContentEditor != null)
            {
                IHotkeyListener oldValue = args.OldValue as IHotkeyListener;
                IHotkeyListener newValue = args.NewValue as IHotkeyListener;
                textContentEditor.OnHotkeyListenerChanged(oldValue, newValue);
            }
        }

        /// <summary>
        /// Detaching first means swapping listeners never leaves the handler subscribed to both.
        /// </summary>
        private void OnHotkeyListenerChanged(IHotkeyListener oldValue, IHotkeyListener newValue)
        {
            DetachListener(oldValue);
            AttachListener(newValue);
        }

        /// <summary>
        /// Only Alt+Enter is acted on, and only when AcceptsReturn carries
        /// LineBreakOnShiftOrAltEnter. Other hotkeys are left untouched for other handlers.
        /// </summary>
        private void OnHotkeyPressed(IHotkeyListener sender, HotkeyPressedEventArgs args)
        {
            // for v1.0 we'll keep Alt + Enter
            if (args.Hotkey == (ModifierKey.Alt + Key.Enter) && AcceptsReturn.HasFlag(AcceptsReturnBehaviour.LineBreakOnShiftOrAltEnter))
            {
                AppendNewLine();
                if (!args.Handled)
                {
                    args.SetHandled();
                }
            }
        }

        /// <summary>
        /// The caret uses the high-contrast colour of the background, or black when no background
        /// is set.
        /// </summary>
        private void OnNewTextStyle(LabelEditTextStyle value)
        {
            // Matches the default text colour in ApplyTextStyleToDocument, so the caret stays
            // visible against the background; a null style gives black.
            _editor.CaretBrush = value != null && value.BackgroundColor.HasValue
                ? new SolidColorBrush(value.BackgroundColor.Value.GetHighContrastColor().ToWpf()) : Brushes.Black;
            // for applying to Document
            ApplyTextStyleToDocument(value, _editor.Document);
        }

        /// <summary>
        /// An equal value returns early, which also absorbs the echo from EditorOnTextChanged.
        /// _currentValue is set before the document changes, so TextChanged events raised while it
        /// is rebuilt parse to the same value and stop there.
        /// </summary>
        private void OnNewValue(Text value)
        {
            if (IsEqualToCurrentValue(value))
            {
                return;
            }

            _currentValue = value;
            FlowDocument document = _editor.Document;

            if (value == null)
            {
                // A null value empties the document and makes it read-only; EditorOnTextChanged
                // then ignores the resulting change.
                _editor.IsReadOnly = true;
                document.Blocks.Clear();
            }
            else
            {
                // The style is applied before converting, so the converted content sits on a
                // document that already has the current defaults. Read-only is lifted only after
                // the content is in place.
                ApplyTextStyleToDocument(TextStyle, document);
                TextContentToFlowDocumentConverter.ConvertToFlowDocument(document, value);
                _editor.IsReadOnly = false;
            }

            _editor.Document = document;

            // Collapses the selection to the end of the document after each new value.
            _editor.Selection.Select(_editor.Document.ContentEnd, _editor.Document.ContentEnd);
        }

        /// <summary>
        /// Falls back to white when there is no style or the style has no background.
        /// </summary>
        private SolidColorBrush ResolveBackgroundBrush()
        {
            global::Grunt.Chromatics.Color? backgroundColor = TextStyle?.BackgroundColor;
            return backgroundColor.HasValue
                ? new SolidColorBrush(backgroundColor.Value.ToWpf()) : Brushes.White;
        }

        /// <summary>
        /// Forwards only the new style; a value of another type arrives as null, and OnNewTextStyle
        /// then gives a black caret and leaves the document as it is.
        /// </summary>
        private static void TextStyleOnChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var textContentEditor = dependencyObject as TextContentEditor;
            if (textContentEditor != null)
            {
                LabelEditTextStyle newValue = dependencyPropertyChangedEventArgs.NewValue as LabelEditTextStyle;
                textContentEditor.OnNewTextStyle(newValue);
            }
        }

        /// <summary>
        /// Forwards the new value; a non-Text value arrives as null, which OnNewValue treats as
        /// clearing the editor.
        /// </summary>
        private static void ValueOnChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var textContentEditor = dependencyObject as TextContentEditor;
            if (textContentEditor != null)
            {
                Text newValue = dependencyPropertyChangedEventArgs.NewValue as Text;
                textContentEditor.OnNewValue(newValue);
            }
        }

        /// <summary>
        /// The editor is placed at negative offsets equal to the page padding and made larger by
        /// the padding, so the document's text lines up with this control's top-left; GetLayoutClip
        /// hides the overflow. Example: a 100x20 slot with left alignment and no extra width puts
        /// the editor at (-5,-1) with size 110x22.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            finalSize = new Size(finalSize.Width, finalSize.Height);

            Rect rect = new Rect(new Point(0, 0), finalSize);
            Thickness pagePadding = s_pagePadding;

            double left;
            switch (_editor.Document?.TextAlignment)
            {
                case TextAlignment.Right:
                    // For right-aligned text the extra measuring width is moved off to the left
                    // (plus 2), so the text's right edge stays inside the slot; centred text moves
                    // by half of it (plus 1).
                    left = rect.Left - pagePadding.Left - _additionalWidth - 2;
                    break;
                case TextAlignment.Center:
                    left = rect.Left - pagePadding.Left - _additionalWidth / 2d - 1;
                    break;
                default:
                    left = rect.Left - pagePadding.Left;
                    break;
            }
            double top = rect.Top - pagePadding.Top;
            // These are passed as the Rect's width and height, not as edge coordinates.
            double right = rect.Width + _additionalWidth + pagePadding.Left + pagePadding.Right;
            double bottom = rect.Height + pagePadding.Top + pagePadding.Bottom;
            Rect editorRect = new Rect(left, top, right, bottom);
            RichTextBoxAttachedProperties.SetRichTextBoxCacheBreakProperty(_editor, _random.NextDouble());
            _editor.Arrange(editorRect);
            // The adorner covers exactly the control's own slot, not the padded editor area.
            _adorner.Arrange(rect);
            return finalSize;
        }

        /// <summary>
        /// Clips to the slot so the editor's padding and extra width, which extend past it, are not
        /// drawn outside the control.
        /// </summary>
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            return new RectangleGeometry(new Rect(layoutSlotSize));
        }

        /// <summary>
        /// Indexes 0 and 1 match VisualChildrenCount; any other index throws.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            switch (index)
            {
                case 0:
                    return _editor;
                case 1:
                    return _adorner;
                default:
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// With a finite width the padding is added so the content area gets the full requested
        /// width. With an unbounded width the editor is laid out at 1000 wide so line positions
        /// exist, then sized to its widest paragraph. The padding and extra width are taken off
        /// again so the reported size covers only the content.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            _additionalWidth = 0;

            Thickness pagePadding = s_pagePadding;
            if (double.IsPositiveInfinity(availableSize.Width))
            {
                _editor.Measure(new Size(1000, double.PositiveInfinity));
                _editor.Arrange(new Rect(0, 0, 1000, _editor.DesiredSize.Height));
                double width = 0;
                // Only Paragraph blocks are measured; other block types add nothing, and an empty
                // document gives a width of 0 before padding.
                foreach (Paragraph paragraph in _editor.Document.Blocks.OfType<Paragraph>())
                {
                    double measure = MeasureParagraphWidth(paragraph);
                    width = Math.Max(width, measure);
                }
                // Example: a widest paragraph of 80 becomes 90 with padding and 94 here. The
                // editor is then measured at 110 wide, and 26 is subtracted from its desired
                // width.
                width += pagePadding.Left + pagePadding.Right;
                // borders around
                availableSize.Width = width + 4;
                _additionalWidth = 16;
            }
            else
            {
                availableSize.Width += pagePadding.Left + pagePadding.Right;
            }
            _editor.Measure(new Size(availableSize.Width + _additionalWidth, availableSize.Height));
            double desiredWidth = _editor.DesiredSize.Width - pagePadding.Left - pagePadding.Right - _additionalWidth;
            double desiredHeight = _editor.DesiredSize.Height - pagePadding.Top - pagePadding.Bottom;

            // Clamped so a desired size smaller than the padding never produces a negative size.
            desiredWidth = Math.Max(0, desiredWidth);
            desiredHeight = Math.Max(0, desiredHeight);
            return new Size (desiredWidth, desiredHeight);
        }

        public void MoveFocusNext()
        {
            // Moves focus onward from the inner editor rather than from this control.
            _editor.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // editor to be focused, keep it as it usually work this way
            _editor.Focus();
        }

        /// <summary>
        /// Receives the KeyDown re-raised by OnPreviewKeyDown. Plain Enter breaks the line under
        /// LineBreakOnEnter. Enter with Shift as the only modifier breaks it under
        /// LineBreakOnShiftOrAltEnter. Alt+Enter is left to the hotkey path. Any other case,
        /// including NoLineBreak, goes to the base handler unhandled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // inserting new line - in any case, if we need line-break - otherwise sending command
            if ((AcceptsReturn.HasFlag(AcceptsReturnBehaviour.LineBreakOnEnter) && e.Key == Key.Enter)
                || ( AcceptsReturn.HasFlag(AcceptsReturnBehaviour.LineBreakOnShiftOrAltEnter)
                            && e.Key == Key.Enter && ModifierKey.GetCurrent() == ModifierKey.Shift))
            {
                AppendNewLine();
                e.Handled = true;
            }
            if (e.Handled)
            {
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // For the three listed values the tunnelling Enter is marked handled, so the inner
            // RichTextBox, which accepts returns, never inserts its own break. A fresh KeyDown
            // sourced from this control is raised instead and decides what happens. Values not
            // listed fall through like AcceptsReturn.
            if (e.Key == Key.Enter)
            {
                switch (AcceptsReturn)
                {
                    case AcceptsReturnBehaviour.NoLineBreak:
                    case AcceptsReturnBehaviour.LineBreakOnShiftOrAltEnter:
                    case AcceptsReturnBehaviour.LineBreakOnEnter:
                        e.Handled = true;
                        RaiseEvent(new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key)
                        {
                            RoutedEvent = KeyDownEvent,
                            Source = this
                        });
                        break;
                    case AcceptsReturnBehaviour.AcceptsReturn:
                        break;
                }
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Paints the resolved background over the full render size; the editor's transparent
        /// background lets it show through.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            SolidColorBrush backgroundBrush = ResolveBackgroundBrush();
            drawingContext.DrawRectangle(backgroundBrush, null, new Rect(0, 0,
                RenderSize.Width, RenderSize.Height));
        }

        /// <summary>
        /// The point is in this control's coordinates and is translated into the editor's. Because
        /// snapping is off, a point outside any text returns null, and the caret then goes to the
        /// end of the document.
        /// </summary>
        public void PlaceCaretOnPosition(Point position)
        {
            _editor.Focus();
            var translatedPoint = TransformToDescendant(_editor).Transform(position);
            TextPointer textPosition = _editor.GetPositionFromPoint(translatedPoint, false);

            if (textPosition != null)
            {
                _editor.CaretPosition = textPosition;
                _editor.Selection.Select(textPosition, textPosition);
            }
            else
            {
                _editor.CaretPosition = _editor.CaretPosition.DocumentEnd;
            }
        }

        /// <summary>
        /// Could be used to handle initial selection state, set caret position in the end,
        /// etc.
        /// </summary>
        /// <param name="caretState"></param>
        internal void SetCaretState(TextCaretState caretState)
        {
            switch (caretState)
            {
                case TextCaretState.SelectAll:
                    _editor.Focus();
                    _editor.SelectAll();
                    break;
                case TextCaretState.AtEnd:
                    _editor.Focus();
                    _editor.CaretPosition = _editor.CaretPosition.DocumentEnd;
                    break;
                default:
                    throw new NotSupportedException($"Unsupported state: [{caretState}]");
            }
        }

        /// <summary>
        /// Fixed at two, matching the editor and adorner added in the constructor.
        /// </summary>
        protected override int VisualChildrenCount { get { return 2;} }

        /// <summary>
        /// Created for TextContentEditor usages instead of FlowDocumentEditorAdorner.
        /// </summary>
        private class FlowDocumentEditorAdorner : Control
        {
            /// <summary>
            /// An empty Control used as the second visual child and arranged over the control's own
            /// slot; it is not focusable, so it never takes keyboard focus itself.
            /// </summary>
            public FlowDocumentEditorAdorner()
            {
                Focusable = false;
            }
        }
    }
}
