/*
 * Resolves each cell's interior style, meaning its background color and four borders. Create
 * converts each preset definition once, looking up its color and border indices in the shared
 * colors and borderStyles tables. It then records, for every cell that preset lists, the position
 * of the converted style. GetStyleForCell reads that pointer and returns the stored style.
 */
using System;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Infrastructure.DataLayers.DenseData;
using Grunt.Chromatics;
using System.Collections.Immutable;
using BorderStyle = Dratanor.Data.Infrastructure.DataLayers.DenseData.BorderStyle;

namespace Dratanor.Data.Infrastructure.DataLayers;

public sealed class InteriorStyleMap
{
    private readonly int[] _pointers;
    private readonly ImmutableArray<InteriorStyle> _styles;

    public static InteriorStyleMap Create(ImmutableArray<Preset<InteriorStyleDefinition>> source, ImmutableArray<Color> colors, ImmutableArray<BorderStyle> borderStyles, int cellCount)
    {
        var styleBuilder = ImmutableArray.CreateBuilder<InteriorStyle>(source.Length);
        // Pointers start at 0, so a cell that no preset lists gets the first preset's style. If
        // several presets list the same cell, the later preset wins.
        var pointers = new int[cellCount];

        for (var styleIndex = 0; styleIndex < source.Length; ++styleIndex)
        {
            var presetCellStyle = source[styleIndex];
            var interiorStyle = ConvertToInteriorStyle(presetCellStyle.Definition, colors, borderStyles);

            styleBuilder.Add(interiorStyle);

            foreach (var cellIndex in presetCellStyle.Indices)
            {
                // A cell index at or beyond cellCount throws here, since pointers has exactly
                // cellCount entries.
                pointers[cellIndex] = styleIndex;
            }
        }

        // MoveToImmutable requires the count to equal the capacity, and it does because exactly
        // one style is added per preset.
        return new InteriorStyleMap(styleBuilder.MoveToImmutable(), pointers);
    }

    private InteriorStyleMap(ImmutableArray<InteriorStyle> styles, int[] pointers)
    {
        _styles = styles;
        _pointers = pointers;
    }

    private static CellBorders ConvertToCellBorders(BorderStyle? left, BorderStyle? top, BorderStyle? right, BorderStyle? bottom)
    {
        // A missing side stays null instead of being converted, so CellBorders receives null for
        // that border.
        var borderLeft = left?.ToRuntimeValue();
        var borderTop = top?.ToRuntimeValue();
        var borderRight = right?.ToRuntimeValue();
        var borderBottom = bottom?.ToRuntimeValue();

        return new CellBorders(borderLeft, borderTop, borderRight, borderBottom);
    }

    private static InteriorStyle ConvertToInteriorStyle(InteriorStyleDefinition definition, ImmutableArray<Color> colors, ImmutableArray<BorderStyle> borderStyles)
    {
        // Empty definitions share the single InteriorStyle.Empty instead of building a style with
        // no color and no borders.
        if (definition.IsEmpty())
        {
            return InteriorStyle.Empty;
        }

        // An interior style can consist of nothing
        var backgroundColor = definition.BackgroundColorIndex.HasValue ? colors[definition.BackgroundColorIndex.Value] : default(Color?);
        // Each border index selects an entry of borderStyles, and a null index leaves that side
        // without a border.
        var leftBorderStyle = definition.LeftBorderIndex.HasValue ? borderStyles[definition.LeftBorderIndex.Value] : null;
        var topBorderStyle = definition.TopBorderIndex.HasValue ? borderStyles[definition.TopBorderIndex.Value] : null;
        var rightBorderStyle = definition.RightBorderIndex.HasValue ? borderStyles[definition.RightBorderIndex.Value] : null;
        var bottomBorderStyle = definition.BottomBorderIndex.HasValue ? borderStyles[definition.BottomBorderIndex.Value] : null;
        var cellBorders = ConvertToCellBorders(leftBorderStyle, topBorderStyle, rightBorderStyle, bottomBorderStyle);

        return new InteriorStyle(backgroundColor, cellBorders);
    }

    public InteriorStyle GetStyleForCell(uint cellIndex)
    {
        // Indices past the cell count raise an exception here, whereas FormulaMap returns null in
        // that case.
        if (cellIndex >= _pointers.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(cellIndex), "Cell index is outside bounds of cells");
        }

        var stylePointer = _pointers[cellIndex];
        var style = _styles[stylePointer];

        return style;
    }
}
