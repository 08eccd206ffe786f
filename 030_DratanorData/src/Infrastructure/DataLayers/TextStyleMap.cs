using System.Collections.Immutable;
using Dratanor.Data.SpreadsheetML.Styling;
using Grunt.Chromatics;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Maps cell indices to their text style definitions.
/// </summary>
/// <remarks>
/// Text style maps provide efficient lookup of text style definitions by cell index.
/// Multiple cells can share the same text style (e.g., all cells in a column or row).
/// The map uses indirection: many-to-one lookup table mapping cell locations
/// to the text styles collection. This reduces memory usage when styles are shared.
/// </remarks>
public sealed class TextStyleMap
{
    /// <summary>
    /// The collection of text styles.
    /// </summary>
    private readonly ImmutableArray<TextStyle> _styles;

    /// <summary>
    /// The index pointers mapping cell indices to style indices.
    /// </summary>
    private readonly int[] _pointers;

    /// <summary>
    /// Creates a text style map from preset definitions.
    /// </summary>
    /// <param name="source">The preset definitions with their applied indices.</param>
    /// <param name="colors">The collection of colors referenced by style definitions.</param>
    /// <param name="fonts">The collection of font families referenced by style definitions.</param>
    /// <param name="cellCount">The total number of cells.</param>
    /// <returns>The text style map.</returns>
    public static TextStyleMap Create(
        ImmutableArray<Preset<TextStyleDefinition>> source,
        ImmutableArray<Color> colors,
        ImmutableArray<string?> fonts,
        int cellCount)
    {
        var builder = ImmutableArray.CreateBuilder<TextStyle>(source.Length);
        // Cells named by no preset keep pointer zero and get the first preset's style. With an
        // empty source, lookups on those cells fail.
        var pointers = new int[cellCount];

        for (int presetIndex = 0; presetIndex < source.Length; presetIndex++)
        {
            var preset = source[presetIndex];
            var textStyle = ConvertToTextStyle(preset.Definition, colors, fonts);
            builder.Add(textStyle);

            foreach (uint cellIndex in preset.Indices)
            {
                // Overlapping presets resolve in favour of the last one listed. A cell index not
                // below cellCount throws during the build.
                pointers[cellIndex] = presetIndex;
            }
        }

        // Exactly one style is added per preset, so the builder count matches the capacity that
        // MoveToImmutable requires.
        return new TextStyleMap(builder.MoveToImmutable(), pointers);
    }

    private TextStyleMap(ImmutableArray<TextStyle> styles, int[] pointers)
    {
        _styles = styles;
        _pointers = pointers;
    }

    /// <summary>
    /// Converts a font color definition to a font color instance.
    /// </summary>
    /// <param name="fontColorDefinition">The font color definition.</param>
    /// <param name="colors">The color collection.</param>
    /// <returns>The font color instance, or null if the definition is null.</returns>
    /// <exception cref="NotSupportedException">Thrown when the font color type is not supported.</exception>
    private static FontColor? ConvertToFontColor(IFontColorDefinition? fontColorDefinition, ImmutableArray<Color> colors)
    {
        if (fontColorDefinition is null)
        {
            return null;
        }

        return fontColorDefinition switch
        {
            HighContrastFontColorDefinition _ =>
                FontColor.HighContrast(),

            FontColorDefinition x =>
                FontColor.FromColor(colors[x.ForegroundColorIndex]),

            _ => throw new NotSupportedException($"The font color definition type {fontColorDefinition.GetType()} is not supported")
        };
    }

    /// <summary>
    /// Converts a text style definition to a text style instance.
    /// </summary>
    /// <param name="definition">The text style definition.</param>
    /// <param name="colors">The color collection.</param>
    /// <param name="fonts">The font family collection.</param>
    /// <returns>The text style instance.</returns>
    private static TextStyle ConvertToTextStyle(
        TextStyleDefinition definition,
        ImmutableArray<Color> colors,
        ImmutableArray<string?> fonts)
    {
        // An empty definition maps to the shared empty style, so no colour or font lookups run for
        // it.
        if (definition.IsEmpty())
        {
            return TextStyle.Empty;
        }

        // A colour index outside the colour array throws when the style is built, not when a cell
        // is read.
        Color? background = definition.BackgroundColorIndex is not null
            ? colors[definition.BackgroundColorIndex.Value]
            : null;

        FontColor? foreground = ConvertToFontColor(definition.ForegroundColor, colors);

        // A null entry in the font array is still wrapped in a font family. Only a missing index
        // leaves the family null.
        ImmutableFontFamily? fontFamily = definition.FontFamilyIndex is not null
            ? new(fonts[definition.FontFamilyIndex.Value])
            : null;

        // These values stay nullable, so unset properties stay unset instead of becoming false or
        // zero.
        bool? isBold = definition.IsBold;
        bool? isItalic = definition.IsItalic;
        bool? isUnderline = definition.IsUnderline;
        TextAlignment? alignment = definition.TextAlignment;
        double? fontSize = definition.FontSize;
        Dratanor.Elements.Text.BaselineAlignment? baseLine = definition.BaseLineAlignment;

        return new TextStyle(
            background,
            foreground,
            fontFamily,
            fontSize,
            isBold,
            isItalic,
            isUnderline,
            alignment,
            baseLine);
    }

    /// <summary>
    /// Gets the text style for a cell by its index.
    /// </summary>
    /// <param name="cellIndex">The cell index.</param>
    /// <returns>The text style for the cell.</returns>
    public TextStyle GetStyleForCell(uint cellIndex)
    {
        // This check fires only for indices past cellCount, since uint excludes negative values.
        if (cellIndex >= _pointers.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(cellIndex),
                "Cell index is outside bounds of cells");
        }

        int styleIndex = _pointers[cellIndex];
        return _styles[styleIndex];
    }
}
