/*
 * Exposes the bold, italic, underline, font family, size and foreground of a DataGrid's selected
 * cells as bindable properties, and writes property changes back into those cells. On each
 * selection change, UpdateState walks every run style in the selected cells and folds them per
 * property. A property keeps its value when all runs agree and becomes null or mixed when they
 * differ. It assigns the results while suspended, so PropertyChanged still fires but the Apply
 * methods skip writing to cells. Outside suspension, setting a property to a concrete value
 * rewrites the TextStyle of every run in every selected cell and stores all of them through the
 * grid's data source in one call.
 */
using System;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Data.Infrastructure;
using System.Collections.Generic;
using Dratanor.Library.Optimization;
using System.ComponentModel;
using System.Collections.Immutable;
using System.Windows.Media;
using Dratanor.Foundation;

namespace Dratanor.Oak.UI.Controls
{
    public sealed class DataGridFormattingService
        :ITextContentFormattingService
        ,INotifyPropertyChanged
    {
        /// <summary>
        /// Used only by UpdateState as the family for runs whose style has none, so that unset and
        /// Calibri runs compare as equal.
        /// </summary>
        private static readonly ImmutableFontFamily s_defaultFontFamily = new ImmutableFontFamily("Calibri");

        private readonly DataGrid _dataGrid;
        /// <summary>
        /// While suspended, every Apply method returns early, so UpdateState can publish values
        /// read from the cells without writing them back.
        /// </summary>
        private SuspendService _updateStateSuspender = new SuspendService();
        /// <summary>
        /// For these state fields, null means either no styled selection or a mixed selection.
        /// </summary>
        private bool? _bold = null;
        private Maybe<ImmutableFontFamily> _fontFamily;
        private double? _fontSize = null;
        private Color? _foreground = null;
        private bool? _italic = null;
        private bool? _underline = null;

        public DataGridFormattingService(DataGrid dataGrid)
        {
            _dataGrid = dataGrid ?? throw new ArgumentNullException(nameof(dataGrid));

            // The constructor subscribes before the initial UpdateState call, so the properties
            // reflect the selection from the start.
            dataGrid.SelectedCellsChanged += DataGrid_SelectedCellsChanged;

            UpdateState();
        }

        public bool? Bold
        {
            get => _bold;
            set
            {
                // The equality check skips both the cell rewrite and the event when the value is
                // unchanged.
                if(value == _bold)
                    return;

                _bold = value;

                // The cells are restyled before PropertyChanged is raised, so listeners observe
                // the updated content.
                ApplyBold(value);

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Bold)));
            }
        }

        public Maybe<ImmutableFontFamily> FontFamily
        {
            get => _fontFamily;
            set
            {
                if (_fontFamily.Equals(value))
                    return;
                _fontFamily = value;

                ApplyFontFamily(_fontFamily);

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontFamily)));
            }
        }

        public double? FontSize
        {
            get => _fontSize;
            set
            {
                if (value == _fontSize)
                    return;
                _fontSize = value;

                ApplyFontSize(value);

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontSize)));
            }
        }

        public Color? Foreground
        {
            get => _foreground;
            set
            {
                if (value == _foreground)
                    return;
                _foreground = value;

                ApplyForeground(value);

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Foreground)));
            }
        }

        public bool? Italic
        {
            get => _italic;
            set
            {
                if (value == _italic)
                    return;
                _italic = value;

                ApplyItalic(value);

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Italic)));
            }
        }

        public bool? Underline
        {
            get => _underline;
            set
            {
                if(value == _underline)
                    return;

                _underline = value;
                
                ApplyUnderline(value);

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Underline)));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void ApplyBold(bool? value)
        {
            // A null value (mixed) writes nothing. False is stored as an unset flag, so turning
            // bold off on a bold run produces IsBold null. Runs already equal to the target keep
            // their existing style object.
            if (!value.HasValue || _updateStateSuspender.IsSuspended)
                return;
            if (value == false)
                value = null;
            ApplyStylesInSelectedCells(s => s.IsBold == value ? s : new TextStyle(s.BackgroundColor, s.ForegroundColor, s.FontFamily, s.FontSize, value, s.IsItalic, s.IsUnderline, s.HorizontalAlignment));
        }

        private void ApplyFontFamily(Maybe<ImmutableFontFamily> value)
        {
            // An empty Maybe writes nothing; any family present is applied to every run.
            if (!value.HasValue || _updateStateSuspender.IsSuspended)
                return;

            ApplyStylesInSelectedCells(s => s.FontFamily.Equals(value) ? s : new TextStyle(s.BackgroundColor, s.ForegroundColor, value, s.FontSize, s.IsBold, s.IsItalic, s.IsUnderline, s.HorizontalAlignment));
        }

        private void ApplyFontSize(double? value)
        {
            if (!value.HasValue || _updateStateSuspender.IsSuspended)
                return;
            ApplyStylesInSelectedCells(s => s.FontSize == value ? s : new TextStyle(s.BackgroundColor, s.ForegroundColor, s.FontFamily, value, s.IsBold, s.IsItalic, s.IsUnderline, s.HorizontalAlignment));
        }

        private void ApplyForeground(Color? value)
        {
            if (!value.HasValue || _updateStateSuspender.IsSuspended)
                return;
            ApplyStylesInSelectedCells(s => s.ForegroundColor == value ? s : new TextStyle(s.BackgroundColor, value, s.FontFamily, s.FontSize, s.IsBold, s.IsItalic, s.IsUnderline, s.HorizontalAlignment));
        }


        private void ApplyItalic(bool? value)
        {
            if (!value.HasValue || _updateStateSuspender.IsSuspended)
                return;
            if (value == false)
                value = null;
            ApplyStylesInSelectedCells(s => s.IsItalic == value ? s : new TextStyle(s.BackgroundColor, s.ForegroundColor, s.FontFamily, s.FontSize, s.IsBold, value, s.IsUnderline, s.HorizontalAlignment));
        }

        /// <summary>
        /// Only the concrete Paragraph type is restyled; any other IParagraph is returned
        /// unchanged.
        /// </summary>
        private IParagraph ApplyStyle(IParagraph paragraph, Func<TextStyle, TextStyle> change)
        {
            if (paragraph is Paragraph p)
                return ApplyStyle(p, change);
            return paragraph;
        }
        private IRun ApplyStyle(IRun run, Func<TextStyle, TextStyle> change)
        {
            return run.WithTextStyle(change(run.TextStyle));
        }

        /// <summary>
        /// Dispatches down the content tree: Text recurses into its paragraphs, Paragraph into its
        /// runs, and a run receives the change directly. Any other content kind is returned
        /// unchanged.
        /// </summary>
        private ITextContent ApplyStyle(ITextContent textContent, Func<TextStyle, TextStyle> change)
        {
            if (textContent is Text text)
                return ApplyStyle(text, change);
            if(textContent is Paragraph p)
                return ApplyStyle(p, change);
            if(textContent is IRun run)
                return ApplyStyle(run, change);

            return textContent;
        }

        private Paragraph ApplyStyle(Paragraph paragraph, Func<TextStyle, TextStyle> change)
        {
            // The builder is sized to the run count, so ToImmutable returns an array of exactly
            // that length.
            var paragraphCB = ImmutableArray.CreateBuilder<IRun>(paragraph.Runs.Length);
            foreach (var r in paragraph.Runs)
            {
                paragraphCB.Add(ApplyStyle(r, change));
            }

            return new Paragraph(paragraphCB.ToImmutable());
        }

        private Text ApplyStyle(Text text, Func<TextStyle, TextStyle> change)
        {
            var textCB = ImmutableArray.CreateBuilder<IParagraph>(text.Paragraphs.Length);
            foreach (var p in text.Paragraphs)
            {
                textCB.Add(ApplyStyle(p, change));
            }

            return new Text(textCB.ToImmutable());
        }

        /// <summary>
        /// Reads each selected cell, restyles it and writes all results together. The builder's Add
        /// throws on a repeated key, so SelectedCells must not list a cell twice.
        /// </summary>
        private void ApplyStylesInSelectedCells(Func<TextStyle, TextStyle> change)
        {
            var data = ImmutableDictionary.CreateBuilder<CellDataKey, ITextContent>();
            foreach (var key in _dataGrid.SelectedCells)
            {
                var textContent = _dataGrid.DataSource.GetCellContent(key);
                textContent = ApplyStyle(textContent, change);
                data.Add(key, textContent);
            }

            _dataGrid.DataSource.SetCellContent( data.ToImmutable() );
        }

        private void ApplyUnderline(bool? value)
        {
            if (!value.HasValue || _updateStateSuspender.IsSuspended)
                return;
            if (value == false)
                value = null;
            ApplyStylesInSelectedCells(s => s.IsUnderline == value ? s : new TextStyle(s.BackgroundColor, s.ForegroundColor, s.FontFamily, s.FontSize, s.IsBold, s.IsItalic, value, s.HorizontalAlignment));
        }

        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            UpdateState();
        }

        /// <summary>
        /// This is one fold step for reference-type properties. The first style seeds the value.
        /// Each later style keeps the value only if it equals it, and a mismatch returns null,
        /// which the Maybe result holds as mixed.
        /// </summary>
        private Maybe<T> Extract<T>(
            TextStyle textStyle,
            bool firstOccurance,
            Maybe<T> value,
            T defaultValue,
            Func<TextStyle, Maybe<T>> extracter)
            where T : class
        {
            var styleValue = extracter(textStyle);
            if (!styleValue.HasValue)
                styleValue = defaultValue;

            if (firstOccurance)
                return styleValue;

            if (styleValue.Equals(value))
                return value;

            return null;
        }

        /// <summary>
        /// The value-type counterpart of the fold step. For bold over three runs styled true, true
        /// and unset, the unset run counts as false, so the result goes true, true, null. Once
        /// null, the value stays null because a present value never equals it.
        /// </summary>
        private T? Extract<T>(
            TextStyle textStyle,
            bool firstOccurance,
            T? value,
            T defaultValue,
            Func<TextStyle, T?> extracter)
            where T : struct
        {
            var styleValue = extracter(textStyle);
            if (!styleValue.HasValue)
                styleValue = defaultValue;

            if (firstOccurance)
                return styleValue;

            if (styleValue.Equals(value))
                return value;

            return null;
        }

        /// <summary>
        /// Enumeration is lazy, so cell contents are read from the data source only as UpdateState
        /// iterates.
        /// </summary>
        private IEnumerable<TextStyle> ReadStylesInSelectedCells()
        {
            foreach (var key in _dataGrid.SelectedCells)
            {
                var textContent = _dataGrid.DataSource.GetCellContent(key);
                foreach (var style in ReadStyles(textContent))
                    yield return style;
            }
        }

        /// <summary>
        /// Flattens content to run styles in document order. Content that is not a Text, Paragraph
        /// or IRun yields no styles and is ignored by the fold.
        /// </summary>
        private IEnumerable<TextStyle> ReadStyles(ITextContent textContent)
        {
            if (textContent is Text text)
            {
                foreach (var p in text.Paragraphs)
                {
                    foreach (var style in ReadStyles(p))
                        yield return style;
                }

                yield break;
            }

            if (textContent is Paragraph paragraph)
            {
                foreach (var r in paragraph.Runs)
                {
                    foreach (var style in ReadStyles(r))
                        yield return style;
                }

                yield break;
            }

            if (textContent is IRun run)
            {
                yield return run.TextStyle;
                yield break;
            }
        }

        private void UpdateState()
        {
            // With no selected cells or no runs, the loop never runs and every property is
            // published as null or empty.
            bool isFirstCell = true;
            bool? isBold = null, isItalic = null, isUnderline = null;
            var fontFamily = Maybe<ImmutableFontFamily>.Empty;
            double? fontSize = null;
            Color? foreground = null;
            foreach (var textStyle in ReadStylesInSelectedCells())
            {
                isBold = Extract(textStyle, isFirstCell, isBold, false, s => s.IsBold);
                isItalic = Extract(textStyle, isFirstCell, isItalic, false, s => s.IsItalic);
                isUnderline = Extract(textStyle, isFirstCell, isUnderline, false, s => s.IsUnderline);
                fontFamily = Extract(textStyle, isFirstCell, fontFamily, s_defaultFontFamily, s => s.FontFamily);
                // The defaults are font size 11 and black, which make unset runs compare equal to
                // runs that state these values explicitly.
                fontSize = Extract(textStyle, isFirstCell, fontSize, 11, s => s.FontSize);
                foreground = Extract(textStyle, isFirstCell, foreground, Colors.Black, s => s.ForegroundColor);

                isFirstCell = false;
            }

            // The suspension covers only these assignments; the setters still raise
            // PropertyChanged, but the Apply methods leave the cells alone.
            using (_updateStateSuspender.Suspend())
            {
                Bold = isBold;
                Italic = isItalic;
                Underline = isUnderline;
                FontFamily = fontFamily;
                FontSize = fontSize;
                Foreground = foreground;
            }
        }
    }
}
