/*
 * Collects the content, styling and formula of each cell into shared tables and then produces
 * immutable arrays from them. Equal definitions are merged into one preset that records every cell
 * index using it. Style definitions refer to colors, border styles and fonts by their position in
 * lookup lists. AddCell must be called once per cell with indices 0, 1, 2 and so on in order. Bake
 * can then be called to copy the current state, and for number formats, text styles and interior
 * styles the most used preset becomes an index-free default.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure.DataLayers.DenseData;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Infrastructure.Recipes.Import;
using Grunt.Chromatics;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Cells are fed in ascending index order through AddCell, and Bake returns the gathered tables.
/// </summary>
public sealed class DenseDataPresetBuilder
{
    /// <summary>
    /// Each distinct formula string becomes a preset listing the cells that carry it.
    /// </summary>
    private readonly List<MutablePreset<string>> _formulas = [];
    /// <summary>
    /// Lookup lists referenced by index from style definitions; each value is stored once and found
    /// with IndexOf.
    /// </summary>
    private readonly List<BorderStyle> _borderStyles = [];
    private readonly List<Color> _colors = [];
    private readonly List<MutablePreset<ICustomData>> _customData = [];
    private readonly List<string> _fonts = [];
    private readonly List<MutablePreset<InteriorStyleDefinition>> _interiorStyles = [];
    private readonly List<MutablePreset<INumberFormatDefinition>> _numberFormats = [];
    /// <summary>
    /// One entry is appended per number or date cell, in call order, with no cell index stored and
    /// no merging.
    /// </summary>
    private readonly List<LongOrDouble> _numericData = [];
    private readonly List<MutablePreset<TextStyleDefinition>> _textStyles = [];
    /// <summary>
    /// The cell index the next AddCell call must pass.
    /// </summary>
    private uint _nextIndex = 0U;

    /// <summary>
    /// Blank cells share a single instance, so after the first blank cell FindExistingPreset finds
    /// the same preset and only the index is added.
    /// </summary>
    private void AddBlankValue(uint cellIndex)
    {
        var customData = CustomBlankData.Instance;
        AddOrUpdatePreset<ICustomData>(_customData, customData, cellIndex);
    }

    private void AddBooleanRun(BooleanRun run, uint cellIndex)
    {
        // A boolean cell records its value as custom data plus its text style, but no number
        // format.
        var customData = CustomBooleanData.Create(run.State);
        AddOrUpdatePreset<ICustomData>(_customData, customData, cellIndex);
        AddTextStyle(run.TextStyle, cellIndex);
    }

    private void AddComplexText(Text content, uint cellIndex)
    {
        var customData = new CustomComplexTextData(content);
        AddOrUpdatePreset<ICustomData>(_customData, customData, cellIndex);
    }

    /// <summary>
    /// Empty content becomes a blank value. Content made of exactly one inline is stored by its run
    /// type. Anything else is stored whole as complex text.
    /// </summary>
    private void AddContent(Text content, uint cellIndex)
    {
        if (content.IsEmpty)
        {
            AddBlankValue(cellIndex);
            return;
        }

        if (content.IsSingleInline(out var inline))
        {
            AddSingleLineInline(inline, cellIndex);
            return;
        }

        AddComplexText(content, cellIndex);
    }

    private void AddFormula(string? formula, uint cellIndex)
    {
        // Cells without a formula get no formula entry at all.
        if (formula is null) return;

        AddOrUpdatePreset(_formulas, formula, cellIndex);
    }

    private void AddDateFormat(DateTimeInvariantFormat format, uint cellIndex)
    {
        var formatDefinition = new DateTimeFormatDefinition(format.Pattern);
        AddOrUpdatePreset<INumberFormatDefinition>(_numberFormats, formatDefinition, cellIndex);
    }

    private void AddDateTimeRun(DateTimeRun run, uint cellIndex)
    {
        // A date adds three things: its value to the numeric list, its text style, and its format
        // pattern as a number format preset.
        AddDateValue(run.DateTime.Value);
        AddTextStyle(run.TextStyle, cellIndex);
        AddDateFormat(run.DateTime.Format, cellIndex);
    }

    private void AddDateValue(DateTime value)
    {
        // ToBinary packs the ticks and the DateTimeKind into one long, so the value goes into the
        // long member.
        var binaryValue = value.ToBinary();
        var longOrDoubleValue = new LongOrDouble { LongValue = binaryValue };
        _numericData.Add(longOrDoubleValue);
    }

    private void AddDoubleValue(double value)
    {
        var longOrDoubleValue = new LongOrDouble { DoubleValue = value };
        _numericData.Add(longOrDoubleValue);
    }

    private void AddInteriorStyle(InteriorStyle interiorStyle, uint cellIndex)
    {
        var backgroundIndex   = GetOrAddColor(interiorStyle.Background);
        // A border side that converts to null gets a null index instead of an entry in the border
        // list.
        var leftIndex         = GetOrAddBorderStyle(DataLayers.DenseData.BorderStyle.FromRuntimeValue(interiorStyle.Borders.Left));
        var topIndex          = GetOrAddBorderStyle(DataLayers.DenseData.BorderStyle.FromRuntimeValue(interiorStyle.Borders.Top));
        var rightIndex        = GetOrAddBorderStyle(DataLayers.DenseData.BorderStyle.FromRuntimeValue(interiorStyle.Borders.Right));
        var bottomIndex       = GetOrAddBorderStyle(DataLayers.DenseData.BorderStyle.FromRuntimeValue(interiorStyle.Borders.Bottom));
        var textStyleDefinition = new InteriorStyleDefinition(backgroundIndex, leftIndex, topIndex, rightIndex, bottomIndex);
        AddOrUpdatePreset(_interiorStyles, textStyleDefinition, cellIndex);
    }

    private void AddNumberFormat(Data.NumberFormatting.ICompositeNumberFormat compositeFormat, uint cellIndex)
    {
        var formatDefinition = new CompositeNumberFormatDefinition(compositeFormat);
        AddOrUpdatePreset<INumberFormatDefinition>(_numberFormats, formatDefinition, cellIndex);
    }

    private void AddNumberRun(NumberRun run, uint cellIndex)
    {
        AddDoubleValue(run.Number.Value);
        AddTextStyle(run.TextStyle, cellIndex);
        AddNumberFormat(run.Number.CompositeFormat, cellIndex);
    }

    /// <summary>
    /// The search is linear, so each add costs time proportional to the number of presets of that
    /// kind. Because AddCell enforces ascending order, every Indices list stays sorted.
    /// </summary>
    private static void AddOrUpdatePreset<T>(List<MutablePreset<T>> source,T definition, uint cellIndex)
    {
        var existingPreset = FindExistingPreset(source, definition);

        if (existingPreset == null)
        {
            existingPreset = new MutablePreset<T>(definition);
            source.Add(existingPreset);
        }

        existingPreset.Indices.Add(cellIndex);
    }

    /// <summary>
    /// Only text, number, date-time and boolean runs are handled here.
    /// </summary>
    private void AddSingleLineInline(IInline inline, uint cellIndex)
    {
        switch (inline)
        {
            case TextRun run:
                AddTextRun(run, cellIndex);
                return;
            case NumberRun run:
                AddNumberRun(run, cellIndex);
                return;
            case DateTimeRun run:
                AddDateTimeRun(run, cellIndex);
                return;
            case BooleanRun run:
                AddBooleanRun(run, cellIndex);
                return;
        }

        // By the time this throws, the cell's interior style is already recorded and _nextIndex
        // has already advanced.
        throw new NotSupportedException($"Unsupported inline: [{inline}]");
    }

    private void AddStringValue(string text, uint cellIndex)
    {
        var customData = new CustomTextData(text);
        AddOrUpdatePreset<ICustomData>(_customData, customData, cellIndex);
    }

    private void AddTextRun(TextRun run, uint cellIndex)
    {
        AddStringValue(run.Text, cellIndex);
        AddTextStyle(run.TextStyle, cellIndex);
    }

    private void AddTextStyle(TextStyle textStyle, uint cellIndex)
    {
        // A missing background gives a null index. A missing foreground gives a null font color. A
        // missing font family gives index -1.
        var backgroundIndex = GetOrAddColor(textStyle.BackgroundColor);
        var foregroundIndex = GetOrAddFontColor(textStyle.ForegroundColor);
        var fontIndex       = GetOrAddFont(textStyle.FontFamily);

        var textStyleDefinition = new TextStyleDefinition(
            BackgroundColorIndex:        backgroundIndex,
            ForegroundColor:             foregroundIndex,
            FontFamilyIndex:             fontIndex,
            FontSize:                    textStyle.FontSize,
            IsBold:                      textStyle.IsBold,
            IsItalic:                    textStyle.IsItalic,
            IsUnderline:                 textStyle.IsUnderline,
            IsStrikethrough:             default,
            TextAlignment:               textStyle.HorizontalAlignment,
            BaseLineAlignment:           textStyle.BaselineAlignment);
        AddOrUpdatePreset(_textStyles, textStyleDefinition, cellIndex);
    }

    /// <summary>
    /// Presets are ordered by how many cells use them, and the first becomes the default with an
    /// empty index list. For example, A used by {0,1,2} and B used by {3} bake to [A (default, no
    /// indices), B ([3])]. OrderByDescending is stable, so on a tie the earlier-added preset wins.
    /// </summary>
    private static ImmutableArray<Preset<T>> BakeWithDefault<T>(List<MutablePreset<T>> source)
    {
        return source
            .OrderByDescending(x => x.Indices.Count)
            .Select((x,i) => ToImmutablePreset(x, i == 0))
            .ToImmutableArray();
    }

    /// <summary>
    /// Keeps insertion order and every index list, so no cell is implied by a default.
    /// </summary>
    private static ImmutableArray<Preset<T>> BakeWithoutDefault<T>(List<MutablePreset<T>> source)
    {
        return source
            .Select(x => ToImmutablePreset(x, false))
            .ToImmutableArray();
    }

    /// <summary>
    /// Matching uses the definition type's own Equals, so whether two definitions merge depends on
    /// that type.
    /// </summary>
    private static MutablePreset<T>? FindExistingPreset<T>(List<MutablePreset<T>> source, T definition)
    {
        for (int i = 0; i < source.Count; i++)
        {
            if (!definition.Equals(source[i].Definition)) continue;

            return source[i];
        }

        return null;
    }

    /// <summary>
    /// A null style stays null rather than being added to the list.
    /// </summary>
    private int? GetOrAddBorderStyle(DataLayers.DenseData.BorderStyle? style)
    {
        if (style == null)
        {
            return null;
        }

        var borderIndex = _borderStyles.IndexOf(style);
        if (borderIndex == -1)
        {
            _borderStyles.Add(style);
            borderIndex = _borderStyles.Count - 1;
        }

        return borderIndex;
    }

    private int GetOrAddColor(Color color)
    {
        var index = _colors.IndexOf(color);
        if (index == -1)
        {
            _colors.Add(color);
            index = _colors.Count - 1;
        }

        return index;
    }

    private int? GetOrAddColor(Color? container)
    {
        if (container == null)
        {
            return null;
        }

        return GetOrAddColor(container.Value);
    }

    private IFontColorDefinition? GetOrAddFontColor(FontColor? container)
    {
        // A high-contrast font color needs no color index, so nothing is added to the color list.
        if (container is null) return null;

        if (container.Value.IsHighContrast)
        {
            return new HighContrastFontColorDefinition();
        }

        return new FontColorDefinition(GetOrAddColor(container.Value.Color));
    }

    private int GetOrAddFont(Library.Serializable.Typography.ImmutableFontFamily? container)
    {
        if (container is null) return -1;

        return GetOrAddFont(container.InvariantName);
    }

    private int GetOrAddFont(string fontName)
    {
        var index = _fonts.IndexOf(fontName);
        if (index == -1)
        {
            _fonts.Add(fontName);
            index = _fonts.Count - 1;
        }

        return index;
    }

    /// <summary>
    /// Only the default preset drops its indices; consumers treat any cell not listed elsewhere as
    /// using it.
    /// </summary>
    private static Preset<T> ToImmutablePreset<T>(MutablePreset<T> source, bool isDefault)
    {
        return !isDefault
            ? new Preset<T>(source.Definition, source.Indices.ToImmutableArray())
            : new Preset<T>(source.Definition, ImmutableArray<uint>.Empty);
    }

    public void AddCell(ContentCell cell, uint cellIndex)
    {
        // The post-increment compares first and then advances, even when the check fails. That is
        // why the message uses _nextIndex - 1. For example, after cells 0 and 1, passing 3 throws
        // and reports 2 as expected, but _nextIndex is now 3.
        if(cellIndex != _nextIndex++)
            throw new InvalidOperationException(
                $"Cell index [{cellIndex}] was not matching the expected value [{_nextIndex - 1}]. Make sure you pass all the cells in sorted, ascending order, starting at index 0.");

        // Interior style is recorded first, then content (which may add a text style, number
        // format and numeric value), then the optional formula.
        AddInteriorStyle(cell.InteriorStyle, cellIndex);
        AddContent(cell.Content, cellIndex);
        AddFormula(cell.Formula, cellIndex);
    }

    /// <summary>
    /// ToImmutableArray copies the lists, so cells added later do not change a result that has
    /// already been returned. Custom data and formulas keep full index lists, while the three style
    /// kinds use a default.
    /// </summary>
    public BakedResult Bake()
    {
        var customData         = BakeWithoutDefault(_customData);
        var numericData        = _numericData.ToImmutableArray();
        var colors             = _colors.ToImmutableArray();
        var borderStyles       = _borderStyles.ToImmutableArray();
        var fonts              = _fonts.ToImmutableArray();

        var numberFormats      = BakeWithDefault(_numberFormats);
        var textStyles         = BakeWithDefault(_textStyles);
        var interiorStyles     = BakeWithDefault(_interiorStyles);
        var formulas           = BakeWithoutDefault(_formulas);

        return new BakedResult(
            customData, 
            numericData, 
            colors, 
            borderStyles, 
            fonts, 
            numberFormats, 
            textStyles, 
            interiorStyles, 
            formulas);
    }

    /// <summary>
    /// Presets refer to cells by index. Style definitions inside presets refer to Colors,
    /// BorderStyles and Fonts by position in those arrays.
    /// </summary>
    public sealed record BakedResult(
        ImmutableArray<Preset<ICustomData>> CustomData,
        ImmutableArray<LongOrDouble>        NumericData,
        ImmutableArray<Color>               Colors,
        ImmutableArray<BorderStyle>         BorderStyles,
        ImmutableArray<string>              Fonts,
        ImmutableArray<Preset<INumberFormatDefinition>> NumberFormats,
        ImmutableArray<Preset<TextStyleDefinition>>     TextStyles,
        ImmutableArray<Preset<InteriorStyleDefinition>> InteriorStyles,
        ImmutableArray<Preset<string>>                  Formulas);

    /// <summary>
    /// A definition together with the growing list of cell indices that share it; Bake turns it
    /// into a Preset.
    /// </summary>
    private sealed class MutablePreset<T>(T definition)
    {
        public List<uint> Indices { get; }  = new List<uint>();

        public T Definition  { get; } = definition;
    }
}
