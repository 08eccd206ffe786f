/*
 * Keeps a set of bindable formatting properties (bold, italic, underline, font family, size,
 * baseline alignment and foreground) in step with the selection of a WPF RichTextBox, in both
 * directions. Selection and text changes call UpdateState, which reads each value from the
 * selection and assigns the public properties. Each property setter caches the value, writes it to
 * the selection through a Set* helper and raises PropertyChanged. A shared SuspendService makes
 * the Set* helpers skip while UpdateState runs, and makes UpdateState skip while a suspended write
 * runs. Sub/superscript text is stored at 0.67 of the size it reports, so FontSize always means
 * the size of normal text.
 */
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Optimization;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Attachers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using FontFamilyConverter = Dratanor.Oak.UI.Converters.FontFamilyConverter;
using FontStyles = System.Windows.FontStyles;
using FontWeights = System.Windows.FontWeights;
using TextBaselineAlignment = Dratanor.Elements.Text.BaselineAlignment;
using WpfBaselineAlignment = System.Windows.BaselineAlignment;

namespace Dratanor.Oak.UI.Controls
{
	public sealed partial class RichTextBoxFormattingService : ITextContentFormattingService, INotifyPropertyChanged
	{
		/// <summary>
		/// Passed as the second argument to FontFamilyConverter.Convert in SetFontFamily.
		/// </summary>
		private static readonly FontFamily s_fallbackFontFamily = new FontFamily("Calibri");

		private readonly RichTextBox _editor;
		/// <summary>
		/// Shared guard. UpdateState suspends it, so property assignments made there only cache and
		/// notify, because the public-property Set* helpers return early while it is suspended.
		/// Wrapped writes also suspend it, so the TextChanged raised by ApplyPropertyValue does not
		/// re-run UpdateState in the middle of a write.
		/// </summary>
		private readonly SuspendService _updateStateSuspender = new SuspendService();
		/// <summary>
		/// Cached selection state. A null value or an empty Maybe means the selection mixes values,
		/// the editor is read-only, or the value could not be read.
		/// </summary>
		private Nullable<TextBaselineAlignment> _baselineAlignment;
		private Nullable<bool> _bold;
		private Maybe<ImmutableFontFamily> _fontFamily;
		private Nullable<double> _fontSize;
		private IColorPointer _foreground;
		private Nullable<bool> _italic;
		private Nullable<bool> _underline;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Hooks the events, then runs UpdateState once so that the cached values start from the
		/// current selection instead of all being null.
		/// </summary>
		public RichTextBoxFormattingService(RichTextBox richTextBox)
		{
			_editor = richTextBox ?? throw new ArgumentNullException(nameof(richTextBox));
			_editor.SelectionChanged += FlowDocumentEditor_SelectionChanged;
			_editor.TextChanged += FlowDocumentEditor_TextChanged;
			UpdateState();
		}

		public Nullable<TextBaselineAlignment> BaselineAlignment
		{
			get => _baselineAlignment;
			set
			{
				// The equality check suppresses redundant writes and notifications. During
				// UpdateState it also keeps unchanged properties silent.
				if (_baselineAlignment == value) return;
				_baselineAlignment = value;
				// When called from UpdateState, the helper returns at once because the suspender
				// is active, so only the cache and the notification change.
				SetBaselineAlignment(_baselineAlignment);
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BaselineAlignment)));
			}
		}
		public Nullable<bool> Bold
		{
			get => _bold;
			set
			{
				if (_bold == value) return;
				_bold = value;
				SetToggleState(TextElement.FontWeightProperty, _bold, FontWeights.Bold, FontWeights.Normal);
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Bold)));
			}
		}
		public Maybe<ImmutableFontFamily> FontFamily
		{
			get => _fontFamily;
			set
			{
				if (_fontFamily.Equals(value)) return;
				_fontFamily = value;
				SetFontFamily(_fontFamily);
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontFamily)));
			}
		}
		public Nullable<double> FontSize
		{
			get => _fontSize;
			set
			{
				if (_fontSize == value) return;
				_fontSize = value;
				SetFontSizeAdjusted(_fontSize);
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontSize)));
			}
		}
		public IColorPointer Foreground
		{
			get => _foreground;
			set
			{
				// Compared by reference, so a pointer that is equal but is a different instance
				// counts as a change and raises PropertyChanged.
				if (ReferenceEquals(_foreground, value)) return;
				_foreground = value;
				SetForeground(_foreground);
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Foreground)));
			}
		}
		public Nullable<bool> Italic
		{
			get => _italic;
			set
			{
				if (_italic == value) return;
				_italic = value;
				SetToggleState(TextElement.FontStyleProperty, _italic, FontStyles.Italic, FontStyles.Normal);
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Italic)));
			}
		}
		public Nullable<bool> Underline
		{
			get => _underline;
			set
			{
				if (_underline == value) return;
				_underline = value;
				SetUnderline(_underline);
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Underline)));
			}
		}
		/// <summary>
		/// Wraps each per-paragraph part of the selection in a new Span, which WPF inserts into the
		/// document around that content. It then returns the leaf inlines of those spans, so
		/// callers get inlines that cover exactly the selection. An empty selection returns nothing
		/// and leaves the document untouched.
		/// </summary>
		public IEnumerable<Inline> CreateSelectionInlines()
		{
			if (_editor.Selection.Text.Length == 0) return Enumerable.Empty<Inline>();

			IEnumerable<Span> spans = GetSelectionSpans();
			var created = new List<Inline>();

			foreach (Span span in spans)
			{
				Inline[] inlines = span.Inlines.ToArray();
				created.AddRange(FlattenInlineSpans(inlines));
			}

			return created;
		}
		/// <summary>
		/// Looks only at the paragraph that holds Selection.Start. It walks the flattened Runs in
		/// order, starting at the run containing the start and stopping after runs that begin
		/// beyond the end. Example: runs [0,5), [5,10) and [10,15) with a selection of 3..7 give
		/// the first two runs. Non-Run inlines are skipped.
		/// </summary>
		public IEnumerable<Inline> GetSelectionInlines()
		{
			var selectedInlines = new List<Inline>();

			Paragraph paragraph = _editor.Selection.Start.Paragraph;
			if (paragraph == null) return selectedInlines;

			Inline[] oldInlines = paragraph.Inlines.ToArray();
			IEnumerable<Inline> inlines = FlattenInlineSpans(oldInlines);
			bool selecting = false;

			foreach (Inline inline in inlines)
			{
				if (inline is Run run)
				{
					// ContentEnd must be strictly after the start, so a run that ends exactly
					// where the selection begins is not treated as the first run.
					if (run.ContentStart.CompareTo(_editor.Selection.Start) <= 0 && run.ContentEnd.CompareTo(_editor.Selection.Start) > 0) selecting = true;
					else if (run.ContentStart.CompareTo(_editor.Selection.End) > 0) selecting = false;

					if (selecting) selectedInlines.Add(inline);
				}
			}

			return selectedInlines;
		}
		/// <summary>
		/// A selection inside one paragraph gives one span. Otherwise the result is the tail of the
		/// first paragraph, then each following sibling paragraph in full, then the last paragraph
		/// up to Selection.End. The walk stops at the first block that is not a Paragraph. Each
		/// Span constructed here is inserted into the document.
		/// </summary>
		public IEnumerable<Span> GetSelectionSpans()
		{
			if (_editor.Selection.Start.Paragraph == _editor.Selection.End.Paragraph)
			{
				return new Span[]
				{
					new Span(_editor.Selection.Start, _editor.Selection.End)
				};
			}
			else
			{
				var spans = new List<Span>();
				TextPointer pointer = _editor.Selection.Start;
				Paragraph paragraph = _editor.Selection.Start.Paragraph;

				Block block = paragraph.NextBlock;

				spans.Add(new Span(pointer, paragraph.ContentEnd));

				while (block is Paragraph nextParagraph)
				{
					bool isEnd = nextParagraph == _editor.Selection.End.Paragraph;
					TextPointer end = isEnd ? _editor.Selection.End : nextParagraph.ContentEnd;

					spans.Add(new Span(nextParagraph.ContentStart, end));

					if (isEnd) break;

					block = nextParagraph.NextBlock;
				}

				return spans;
			}
		}

		/// <summary>
		/// Returns true when the range has one uniform baseline alignment of any kind, including
		/// Baseline. Otherwise it splits the range at the midpoint by symbol offset and requires
		/// both halves to pass. An empty range, or an empty half, yields false.
		/// </summary>
		private bool AmpFontSizeOnTextRange(TextRange range)
		{
			if (range.Text.Length == 0) return false;

			// GetPropertyValue returns DependencyProperty.UnsetValue for a range with mixed
			// values, so the nullable cast is null exactly when the alignment is mixed.
			var baselineAlignment = range.GetPropertyValue(Inline.BaselineAlignmentProperty) as WpfBaselineAlignment?;
			if (baselineAlignment.HasValue) return true;

			int offset = range.Start.GetOffsetToPosition(range.End);
			TextPointer middle = range.Start.GetPositionAtOffset(offset / 2);

			var leftRange = new TextRange(range.Start, middle);
			bool hasInitialSubAmped = AmpFontSizeOnTextRange(leftRange);

			var rightRange = new TextRange(middle, range.End);
			bool hasSecondarySubAmped = AmpFontSizeOnTextRange(rightRange);

			return hasInitialSubAmped && hasSecondarySubAmped;
		}
		/// <summary>
		/// Inverse of ReduceFontSize. A superscript stored at 8.04 reports 8.04 / 0.67 = 12, and
		/// setting 12 stores 12 × 0.67 = 8.04.
		/// </summary>
		private double AmplifyFontSize(double value)
		{
			return value / 0.67;
		}
		/// <summary>
		/// Only Superscript and Subscript change the value. Default and null pass it through
		/// unchanged.
		/// </summary>
		private double BaselineAmplification(Double value, TextBaselineAlignment? baselineAligment)
		{
			if (IsSubSuperscripted(baselineAligment))
				value = AmplifyFontSize(value);

			return value;
		}
		private double BaselineReduction(Double value, TextBaselineAlignment? baselineAligment)
		{
			if (IsSubSuperscripted(baselineAligment))
				value = ReduceFontSize(value);

			return value;
		}
		/// <summary>
		/// Depth-first, so each Span, including the Bold, Italic, Underline and Hyperlink types
		/// derived from it, is replaced by its leaf inlines in document order. The result is a new
		/// list and the input is not modified.
		/// </summary>
		private IEnumerable<Inline> FlattenInlineSpans(IEnumerable<Inline> inlines)
		{
			var inlineList = new List<Inline>();

			foreach (Inline inline in inlines)
			{
				if (inline is Span span)
				{
					inlineList.AddRange(FlattenInlineSpans(span.Inlines));
				}
				else
				{
					inlineList.Add(inline);
				}
			}

			return inlineList;
		}
		/// <summary>
		/// Both handlers re-read the selection. While a suspended write is running, UpdateState
		/// returns early, so the write does not feed back into the cached state.
		/// </summary>
		private void FlowDocumentEditor_SelectionChanged(object sender, RoutedEventArgs e)
		{
			UpdateState();
		}
		private void FlowDocumentEditor_TextChanged(object sender, TextChangedEventArgs e)
		{
			UpdateState();
		}
		/// <summary>
		/// Returns null when the editor is read-only or the alignment is mixed. A uniform WPF value
		/// other than Top or Bottom maps to Default.
		/// </summary>
		private TextBaselineAlignment? GetBaselineAlignment()
		{
			if (_editor.IsReadOnly) return null;

			var baseLineAlign = _editor.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
			if (!(baseLineAlign is WpfBaselineAlignment baselineAlignment)) return null;

			return BaselineAlignmentConverter.FromWpf(baselineAlignment);
		}
		private Maybe<ImmutableFontFamily> GetFontFamily()
		{
			if (_editor.IsReadOnly) return Maybe<ImmutableFontFamily>.Empty;

			object resource = _editor.Selection.GetPropertyValue(TextElement.FontFamilyProperty);

			if (resource is not FontFamily family) return Maybe<ImmutableFontFamily>.Empty;

			return FontFamilyConverter.ConvertBack(family);
		}
		/// <summary>
		/// Reports the size as normal text would show it. Without a uniform raw size, it falls back
		/// to GetSharedFontSize, which searches the halves for one common amplified size. With a
		/// uniform raw size, uniform sub/superscript text is amplified; for example, a stored 8.04
		/// reports 12. For mixed alignment, the size is amplified only when AmpFontSizeOnTextRange
		/// succeeds.
		/// </summary>
		private double? GetFontSizeAdjusted()
		{
			double? raw = GetFontSizeRaw();

			if (raw == null)
			{
				double? initial = GetSharedFontSize(_editor.Selection);

				if (initial.HasValue)
				{
					return initial;
				}

				return null;
			}

			var baselineAlignment = _editor.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty) as WpfBaselineAlignment?;

			double value = raw.Value;

			// A uniform Baseline alignment skips amplification, because normal text is stored at
			// full size.
			if (!baselineAlignment.HasValue || IsSubSuperscripted(baselineAlignment))
			{
				if (AmpFontSizeOnTextRange(_editor.Selection))
				{
					value = AmplifyFontSize(value);
				}
				else
				{
					// Reads the cached BaselineAlignment, which UpdateState has just refreshed.
					// When the alignment is mixed, that cached value is null, so the value is
					// returned unchanged.
					value = BaselineAmplification(value, BaselineAlignment);
				}
			}

			return value;
		}
		private double? GetFontSizeRaw()
		{
			if (_editor.IsReadOnly) return null;

			object resource = _editor.Selection.GetPropertyValue(TextElement.FontSizeProperty);

			if (resource is not double vf) return null;

			return vf;
		}
		/// <summary>
		/// Reads the high-contrast flag of each selected run and reduces the distinct flags with
		/// ExclusiveOrDefault. True yields a HighContrastColorPointer. False reads the selection's
		/// brush and returns a ColorPointer only for a uniform SolidColorBrush. Any other result is
		/// null.
		/// </summary>
		private IColorPointer GetForeground()
		{
			if (_editor.IsReadOnly) return null;

			var highContrast = GetSelectionInlines().Select(FlowDocumentAttachedProperties.GetHighContrastProperty).Distinct().ExclusiveOrDefault();
			if (highContrast == true)
			{
				return default(HighContrastColorPointer);
			}
			else if (highContrast == false)
			{
				var foreground = _editor.Selection.GetPropertyValue(TextElement.ForegroundProperty) as System.Windows.Media.Brush;
				var solidForeground = foreground as System.Windows.Media.SolidColorBrush;

				if (solidForeground != null)
				{
					return ColorPointer.FromColor(solidForeground.Color.ToColor());
				}
				else
					return null;
			}
			else return null;
		}

		/// <summary>
		/// Recursive halving. A range with a uniform size returns that size, amplified according to
		/// its own alignment. Otherwise both halves must resolve and be exactly equal as doubles.
		/// For example, a normal half at 12 and a superscript half whose amplified size is exactly
		/// 12 give 12. A single character without a uniform size gives null.
		/// </summary>
		private double? GetSharedFontSize(TextRange range)
		{
			if (range.Text.Length == 0) return null;

			double? fontSize = range.GetPropertyValue(TextElement.FontSizeProperty) as double?;
			if (fontSize != null)
			{
				// FromWpf maps a mixed (null) alignment to Default, so a uniform size with mixed
				// alignment is returned unamplified.
				var alignment = BaselineAlignmentConverter.FromWpf(range.GetPropertyValue(Inline.BaselineAlignmentProperty) as WpfBaselineAlignment?);
				fontSize = BaselineAmplification(fontSize.Value, alignment);
				return fontSize;
			}

			// A single character cannot be split further, so a missing uniform size ends the
			// search here.
			if (range.Text.Length == 1) return null;

			int offset = range.Start.GetOffsetToPosition(range.End);
			TextPointer middle = range.Start.GetPositionAtOffset(offset / 2);

			var leftRange = new TextRange(range.Start, middle);
			double? left = null;

			if (string.IsNullOrEmpty(leftRange.Text) == false)
			{
				left = GetSharedFontSize(leftRange);
			}

			var rightRange = new TextRange(middle, range.End);
			double? right = null;

			if (string.IsNullOrEmpty(rightRange.Text) == false)
			{
				right = GetSharedFontSize(rightRange);
			}

			if (left.HasValue && right.HasValue && left == right)
				return left;

			return null;
		}
		/// <summary>
		/// True where the whole selection carries the true value, false where it carries one other
		/// value, null where it mixes values (or the editor is read-only).
		/// </summary>
		private Nullable<bool> GetToggleState<T>(DependencyProperty dependencyProperty, T trueValue) where T : struct
		{
			if (_editor.IsReadOnly) return null;

			if (!(_editor.Selection.GetPropertyValue(dependencyProperty) is T value)) return null;

			return value.Equals(trueValue);
		}
		private Nullable<bool> GetUnderline()
		{
			if (_editor.IsReadOnly) return null;

			var decorationsValue = _editor.Selection.GetPropertyValue(Inline.TextDecorationsProperty);

			if (!(decorationsValue is TextDecorationCollection decorations)) return null;

			// Decorations other than TextDecorations.Underline (as judged by Equals), such as an
			// empty collection or strikethrough, read as false.
			return Equals(decorations, TextDecorations.Underline);
		}
		/// <summary>
		/// Matches the WPF positions Top and Bottom. Null and every other value give false.
		/// </summary>
		private bool IsSubSuperscripted(WpfBaselineAlignment? baselineAlignment)
		{
			return baselineAlignment == WpfBaselineAlignment.Top ||
				   baselineAlignment == WpfBaselineAlignment.Bottom;
		}
		private bool IsSubSuperscripted(TextBaselineAlignment? baselineAlignment)
		{
			return (baselineAlignment == TextBaselineAlignment.Superscript || baselineAlignment == TextBaselineAlignment.Subscript);
		}
		private double ReduceFontSize(double value)
		{
			return value * 0.67;
		}
		/// <summary>
		/// Ignores null, and does nothing when the selection already has this alignment. The size
		/// is adjusted before the alignment is written, except when switching directly between
		/// subscript and superscript, where the stored size is already reduced. For example,
		/// Default to Superscript at 12 stores 8.04, and Superscript back to Default restores 12.
		/// </summary>
		private void SetBaselineAlignment(TextBaselineAlignment? incomingAlignment)
		{
			if (!incomingAlignment.HasValue) return;
			if (_updateStateSuspender.IsSuspended) return;

			var baselineAlignment = GetBaselineAlignment();
			if (baselineAlignment.HasValue && baselineAlignment.Equals(incomingAlignment.Value)) return;

			bool isSubSuperscripted = IsSubSuperscripted(incomingAlignment);

			if (
				!(IsSubSuperscripted(baselineAlignment) && isSubSuperscripted) || // do not alter when switching between subscript/superscript
				(baselineAlignment == null && isSubSuperscripted) // do alter if there is no baseline and a sub/superscript is being added
			)
			{
				SetFontSizeBasedOnBaseline(baselineAlignment, incomingAlignment);
			}

			var baselineAlignmentWpf = BaselineAlignmentConverter.ToWpf(incomingAlignment);
			_editor.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, baselineAlignmentWpf);
		}
		/// <summary>
		/// Runs under suspension. It skips the write when the selection already has the requested
		/// family.
		/// </summary>
		private void SetFontFamily(Maybe<ImmutableFontFamily> fontFamily)
		{
			if (!fontFamily.HasValue) return;
			if (_updateStateSuspender.IsSuspended) return;

			using (_updateStateSuspender.Suspend())
			{
				var current = GetFontFamily();

				if (current.HasValue && current.Equals(fontFamily.Value)) return;

				var value = FontFamilyConverter.Convert(fontFamily.Value, s_fallbackFontFamily);
				_editor.Selection.ApplyPropertyValue(TextElement.FontFamilyProperty, value);
			}
		}
		/// <summary>
		/// The incoming value is a normal-text size. With a known cached alignment, it is reduced
		/// for sub/superscript and written to the whole selection; for example, 12 on superscript
		/// text stores 8.04. With mixed alignment, SetFontSizeOnTextRange sizes each uniformly
		/// aligned piece according to its own alignment.
		/// </summary>
		private void SetFontSizeAdjusted(double? value)
		{
			if (value == null) return;
			if (_updateStateSuspender.IsSuspended) return;

			double newValue = value.Value;

			if (_baselineAlignment != null)
			{
				newValue = BaselineReduction(newValue, _baselineAlignment);
				SetFontSizeRaw(newValue);
			}
			else
			{
				using (_updateStateSuspender.Suspend())
				{
					SetFontSizeOnTextRange(_editor.Selection, newValue, null);
				}
			}
		}
		/// <summary>
		/// Called before the new alignment is applied. Returning to Default, or moving to
		/// sub/superscript without a uniform raw size, resizes per piece. With a uniform raw size,
		/// a Default source is reduced according to the incoming alignment.
		/// </summary>
		private void SetFontSizeBasedOnBaseline(TextBaselineAlignment? currentAlignment, TextBaselineAlignment? incomingAlignment)
		{
			if (_updateStateSuspender.IsSuspended) return;

			var fontSize = GetFontSizeRaw();

			bool isSubSuperscripted = IsSubSuperscripted(incomingAlignment);

			if ((incomingAlignment != null && incomingAlignment.Value == TextBaselineAlignment.Default)
				||
				(fontSize == null && isSubSuperscripted)
				)
			{
				// If switching back to base line on normal text set full size
				// or if changing from nothing to sub/superscript amplify the font size
				// all text that doesn't have a raw font size in the selection
				// (here we need to get the shared size between the non-specified parts in order to convert it properly)

				using (_updateStateSuspender.Suspend())
				{
					SetFontSizeOnTextRange(_editor.Selection, fontSize, incomingAlignment);
				}
			}
			else if (fontSize != null)
			{
				double value = fontSize.Value;
				bool isCurrentSubSuperscripted = IsSubSuperscripted(currentAlignment);

				if (isCurrentSubSuperscripted)
				{
					// BaselineAlignment is the cached property, which the setter has already set
					// to the incoming alignment before this call.
					value = BaselineAmplification(value, BaselineAlignment);
				}
				else if (!isCurrentSubSuperscripted && (currentAlignment != null && currentAlignment.Value == TextBaselineAlignment.Default))
				{
					value = BaselineReduction(value, incomingAlignment);
				}

				using (_updateStateSuspender.Suspend())
				{
					SetFontSizeRaw(value);
				}
			}
		}
		/// <summary>
		/// Recursive. A piece with a uniform alignment and a usable size (the passed value wins
		/// over the existing size) is resized. Otherwise the range is split at its midpoint and
		/// both halves are handled the same way.
		/// </summary>
		private void SetFontSizeOnTextRange(TextRange range, double? value, TextBaselineAlignment? incomingAlignment)
		{
			if (range.Text.Length == 0) return;

			var baselineAlignment = range.GetPropertyValue(Inline.BaselineAlignmentProperty) as WpfBaselineAlignment?;
			double? existingFontSize = range.GetPropertyValue(TextElement.FontSizeProperty) as double?;
			if (baselineAlignment.HasValue && (value != null || existingFontSize != null))
			{
				double? fontSize = value ?? existingFontSize;
				if (!fontSize.HasValue) return;

				TextBaselineAlignment? currentAlignment = BaselineAlignmentConverter.FromWpf(baselineAlignment);
				// Leaves pieces alone when they are already sub/superscript and are switching to
				// the other, so they are not reduced twice.
				if (IsSubSuperscripted(currentAlignment) && IsSubSuperscripted(incomingAlignment)) return;

				TextBaselineAlignment? alignment = incomingAlignment ?? currentAlignment;
				if (!alignment.HasValue) return;

				bool currentIsBase = _baselineAlignment != null && _baselineAlignment.Value == TextBaselineAlignment.Default;
				bool isSubSuper = IsSubSuperscripted(alignment.Value);
				bool isInitBaseline = baselineAlignment != null && IsSubSuperscripted(baselineAlignment.Value);
				bool isIncomingBase = incomingAlignment != null && incomingAlignment.Value == TextBaselineAlignment.Default;

				// A sub/superscript piece stored at 8.04 that moves to Default is amplified back
				// to 12. Otherwise the size is reduced only if the target alignment is
				// sub/superscript; a Default piece keeps the passed value, such as 14.
				if ((currentIsBase && isSubSuper) || isInitBaseline && isIncomingBase)
				{
					fontSize = AmplifyFontSize(fontSize.Value);
				}
				else
				{
					fontSize = BaselineReduction(fontSize.Value, alignment.Value);
				}

				range.ApplyPropertyValue(TextElement.FontSizeProperty, fontSize);
				return;
			}

			// Check the half way point is set. This would indicate that the user has highlighted more than one type
			// of text.
			int offset = range.Start.GetOffsetToPosition(range.End);
			TextPointer middle = range.Start.GetPositionAtOffset(offset / 2);

			var leftRange = new TextRange(range.Start, middle);
			SetFontSizeOnTextRange(leftRange, value, incomingAlignment);

			var rightRange = new TextRange(middle, range.End);
			SetFontSizeOnTextRange(rightRange, value, incomingAlignment);
		}
		/// <summary>
		/// Writes the value as given, with no baseline scaling, to the whole selection. The write
		/// is skipped when the selection already has that exact size.
		/// </summary>
		private void SetFontSizeRaw(double? value)
		{
			if (value == null) return;

			var current = GetFontSizeRaw();

			if (current != null && current == value.Value) return;

			_editor.Selection.ApplyPropertyValue(TextElement.FontSizeProperty, value.Value);
		}
		/// <summary>
		/// The high-contrast case flags every selected inline as true and paints the selection with
		/// the editor's CaretBrush. The color case clears the flag and applies a SolidColorBrush.
		/// Both skip when the selection already shows that foreground. CreateSelectionInlines wraps
		/// the selection in new Spans before the flags are set.
		/// </summary>
		private void SetForeground(IColorPointer value)
		{
			if (value == null || _updateStateSuspender.IsSuspended) return;

			using (_updateStateSuspender.Suspend())
			{
				if (value is HighContrastColorPointer)
				{
					// Check that the current selection is not already using the high contrast color.
					var currentColorPointer = GetForeground();
					if (currentColorPointer is HighContrastColorPointer) { return; }

					foreach (Inline inline in CreateSelectionInlines())
					{
						FlowDocumentAttachedProperties.SetHighContrastProperty(inline, true);
					}

					var brush = _editor.CaretBrush;
					_editor.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, brush);
				}
				else if (value is ColorPointer colorPointer)
				{
					var color = colorPointer.ToColor().ToWpf();

					var currentColorPointer = GetForeground();
					if (currentColorPointer is ColorPointer currentChosenColorPointer)
					{
						// Check that the current selection is not already using the same color.
						if (currentChosenColorPointer.ToColor().ToWpf() == color) { return; }
					}

					foreach (Inline inline in CreateSelectionInlines())
					{
						FlowDocumentAttachedProperties.SetHighContrastProperty(inline, false);
					}

					var brush = new SolidColorBrush(color);
					_editor.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, brush);
				}
			}
		}
		/// <summary>
		/// Writes trueValue or falseValue to the whole selection, unless the selection already
		/// uniformly matches the requested state.
		/// </summary>
		private void SetToggleState<T>(DependencyProperty dependencyProperty, Nullable<bool> value, T trueValue, T falseValue) where T : struct
		{
			if (value == null) return;
			if (_updateStateSuspender.IsSuspended) return;

			using (_updateStateSuspender.Suspend())
			{
				var state = GetToggleState(dependencyProperty, trueValue);

				if (state != null && state.Value == value.Value) return;

				_editor.Selection.ApplyPropertyValue(dependencyProperty, value.Value ? trueValue : falseValue);
			}
		}
		private void SetUnderline(Nullable<bool> value)
		{
			if (value == null) return;
			if (_updateStateSuspender.IsSuspended) return;

			using (_updateStateSuspender.Suspend())
			{
				var state = GetUnderline();

				if (state != null && state.Value == value.Value) return;

				// False writes an empty collection, which removes every decoration and not only
				// underline. True replaces the existing decorations with underline alone.
				_editor.Selection.ApplyPropertyValue(Inline.TextDecorationsProperty, value.Value ? TextDecorations.Underline : new TextDecorationCollection());
			}
		}
		/// <summary>
		/// Order matters: BaselineAlignment must be assigned before FontSize, because
		/// GetFontSizeAdjusted reads the cached alignment.
		/// </summary>
		private void UpdateState()
		{
			if (_updateStateSuspender.IsSuspended) return;

			using (_updateStateSuspender.Suspend())
			{
				Bold = GetToggleState(TextElement.FontWeightProperty, FontWeights.Bold);
				Italic = GetToggleState(TextElement.FontStyleProperty, FontStyles.Italic);
				Underline = GetUnderline();
				FontFamily = GetFontFamily();
				BaselineAlignment = GetBaselineAlignment();
				FontSize = GetFontSizeAdjusted();
				Foreground = GetForeground();
			}
		}
		/// <summary>
		/// FromWpf maps null (a mixed alignment) and anything other than Top or Bottom to Default.
		/// ToWpf maps everything other than Superscript and Subscript to Baseline. A WPF value such
		/// as Center therefore comes back as Baseline after a round trip.
		/// </summary>
		internal static class BaselineAlignmentConverter
		{
			internal static Nullable<TextBaselineAlignment> FromWpf(WpfBaselineAlignment? baselineAlignment)
			{
				return baselineAlignment switch
				{
					null => TextBaselineAlignment.Default,
					WpfBaselineAlignment.Top => TextBaselineAlignment.Superscript,
					WpfBaselineAlignment.Bottom => TextBaselineAlignment.Subscript,
					_ => TextBaselineAlignment.Default
				};
			}

			internal static WpfBaselineAlignment ToWpf(TextBaselineAlignment? baselineAlignment)
			{
				return baselineAlignment switch
				{
					TextBaselineAlignment.Superscript => WpfBaselineAlignment.Top,
					TextBaselineAlignment.Subscript => WpfBaselineAlignment.Bottom,
					_ => WpfBaselineAlignment.Baseline
				};
			}
		}
	}
}
