/*
 * Converts between DenseDataStorage, a dictionary of cells keyed by column and row, and the flat
 * DenseDataSerializationFormat tables. Both directions address cells by one linear index in
 * column-major order, column * rowCount + row. Serializing visits every column/row pair and feeds
 * each cell to DenseDataPresetBuilder, whose baked output fills the format record. Deserializing
 * first checks the budget, then builds a ContentCell array. Custom presets claim their listed
 * indices first, and numeric values then fill the remaining indices in ascending order. Text
 * style, interior style, formula and number format are looked up per index from maps, and the
 * array is finally rekeyed into a dictionary.
 */
using System.Collections.Immutable;
using System.Runtime.Serialization;
using SerializationException = System.Runtime.Serialization.SerializationException;
using Grunt.Chromatics;

using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Serialization;

namespace Dratanor.Data.Infrastructure.DataLayers;

public static class DenseDataSerializationFormatConverter
{
    /// <summary>
    /// Rough per-cell memory cost charged to the deserialization budget before any arrays are
    /// allocated.
    /// </summary>
    private const int c_estimatedExpandedCellBytes = 512;

    /// <summary>
    /// The outer loop runs over columns and the inner loop over rows, so the running index equals
    /// column * rowCount + row. This is the same order that ToDenseDataStorage and
    /// GetColumnAndRowIndex assume.
    /// </summary>
    public static DenseDataSerializationFormat FromDenseDataStorage(DenseDataStorage source)
    {
        var presetBuilder = new DenseDataPresetBuilder();

        var index = 0u;
        foreach (var dataDimensionDefinition in source.Columns)
        {
            var columnKey = dataDimensionDefinition.Key;
            foreach (var rowDimension in source.Rows)
            {
                var rowKey = rowDimension.Key;

                var cellKey = new CellDataKey(columnKey, rowKey);
                var cell = source.GetCell(cellKey);

                // Every pair is added, including cells the storage might treat as empty. The index
                // is what lets presets refer back to cell positions.
                presetBuilder.AddCell(cell, index++);
            }
        }

        // Bake turns the accumulated cells into the per-category arrays that make up the format
        // record.
        var result = presetBuilder.Bake();

        return new DenseDataSerializationFormat(source.Columns, source.Rows, result.CustomData, result.NumericData, result.Colors, result.BorderStyles, result.Fonts, result.NumberFormats, result.TextStyles, result.InteriorStyles, result.Formulas);
    }

    /// <summary>
    /// Rebuilds storage from the serialized tables. Indices inside presets are positions in the
    /// column-major cell array. Numeric values carry no index and are placed by order into the
    /// slots that custom presets did not claim.
    /// </summary>
    public static DenseDataStorage ToDenseDataStorage
    (
        ImmutableArray<DataDimensionDefinition> columns,
        ImmutableArray<DataDimensionDefinition> rows,
        ImmutableArray<Preset<ICustomData>> customData,
        ImmutableArray<LongOrDouble> numericData,
        ImmutableArray<Color> colors,
        ImmutableArray<DenseData.BorderStyle> borderStyles,
        ImmutableArray<string> fonts,
        ImmutableArray<Preset<INumberFormatDefinition>> numberFormats,
        ImmutableArray<Preset<TextStyleDefinition>> textStyles,
        ImmutableArray<Preset<InteriorStyleDefinition>> interiorStyles,
        ImmutableArray<Preset<string>> formulas,
        DeserializationBudget budget
    )
    {
        // `checked` makes an int overflow of the cell count throw OverflowException instead of
        // wrapping to a small or negative size.
        var totalCellCount = checked(columns.Length * rows.Length);
        // With a null budget no limits are applied. Otherwise node and allocation limits are
        // charged here, before the cell array and the set are allocated.
        if (budget != null)
        {
            budget.CountNodes(totalCellCount);
            // The cast to long keeps the byte estimate from overflowing int. For example, 1,000
            // cells reserve 512,000 bytes.
            budget.ReserveAllocation((long)c_estimatedExpandedCellBytes * totalCellCount);
        }

        // Returns before creating any maps when either dimension is empty.
        if (totalCellCount == 0)
        {
            return new DenseDataStorage(columns, rows, [ ]);
        }

        var cells = new ContentCell[totalCellCount];
        // Records every index written by a custom preset so the numeric pass can step over it.
        var customCells = new HashSet<uint>(totalCellCount);

        var numberFormatMap = NumberFormatMap.Create(numberFormats, totalCellCount);
        var textStyleMap = TextStyleMap.Create(textStyles, colors, fonts, totalCellCount);
        var interiorStyleMap = InteriorStyleMap.Create(interiorStyles, colors, borderStyles, totalCellCount);
        var formulaMap = FormulaMap.Create(formulas, totalCellCount);

        // Custom presets must run before the numeric loop, because GetNextCellIndexForNumericData
        // relies on customCells being complete. If two presets name the same index, the later one
        // overwrites that cell.
        foreach (var customPreset in customData)
        {
            CreateCustomCells(customPreset, interiorStyleMap, textStyleMap, formulaMap, in cells, in customCells);
        }

        // Example: custom indices {0, 2} and three numeric values place those values at 1, 3 and
        // 4. If there are more numeric values than free slots, the array write throws
        // IndexOutOfRangeException.
        var numericIndex = 0u;
        foreach (var numerical in numericData)
        {
            numericIndex = GetNextCellIndexForNumericData(numericIndex, customCells);
            cells[numericIndex] = CreateNumericCell(numerical, numericIndex, numberFormatMap, textStyleMap, interiorStyleMap, formulaMap);
            // Advances past the slot just filled so that the next search starts after it.
            numericIndex++;
        }

        // Every slot of the array gets a dictionary entry, with its key derived from the slot's
        // position.
        var dictionary = ToCellDictionary(cells, columns, rows);
        var storage = new DenseDataStorage(columns, rows, dictionary);
        return storage;
    }

    /// <summary>
    /// Maps a linear index back to its column and row keys, using the column-major layout.
    /// </summary>
    private static CellDataKey CalculateCellKey(int cellIndex, ImmutableArray<DataDimensionDefinition> columns, ImmutableArray<DataDimensionDefinition> rows)
    {
        var (columnIndex, rowIndex) =GetColumnAndRowIndex(cellIndex, rows.Length);

        var columnKey = columns[columnIndex].Key;
        var rowKey = rows[rowIndex].Key;
        var cellKey = new CellDataKey(columnKey, rowKey);
        return cellKey;
    }

    /// <summary>
    /// Renders the double form of the value with the definition's composite format. Interior style,
    /// text style and formula come from the maps for this index.
    /// </summary>
    private static ContentCell CreateCompositeNumberCell(CompositeNumberFormatDefinition definition, LongOrDouble value, uint cellIndex, TextStyleMap textStyleMap, InteriorStyleMap interiorStyleMap, FormulaMap formulaMap)
    {
        var interiorStyle = interiorStyleMap.GetStyleForCell(cellIndex);
        var textStyle = textStyleMap.GetStyleForCell(cellIndex);
        var compositeFormat = definition.CompositeFormat;
        var textObject = Text.FromInline(new NumberRun(new Number(value.DoubleValue, compositeFormat), textStyle));
        var formula = formulaMap.GetFormulaForCell(cellIndex);

        var cell = new ContentCell(textObject, interiorStyle, formula);
        return cell;
    }

    /// <summary>
    /// The `in` modifier only makes the array and set references read-only. Their contents are
    /// still changed here, so these helpers write directly into the caller's cell array and
    /// custom-index set.
    /// </summary>
    private static void CreateCustomBlankCells(ImmutableArray<uint> indices, InteriorStyleMap interiorStyleMap, FormulaMap formulaMap, in ContentCell[] cells, in HashSet<uint> customCells)
    {
        foreach (var index in indices)
        {
            var interiorStyle = interiorStyleMap.GetStyleForCell(index);
            // Blank cells get empty text and no text style, but still keep their interior style
            // and formula.
            var contents = Text.Empty;
            var formula = formulaMap.GetFormulaForCell(index);
            cells[index] = new ContentCell(contents, interiorStyle, formula);
            customCells.Add(index);
        }
    }

    private static void CreateCustomBooleanCells(CustomBooleanData definition, ImmutableArray<uint> indices, InteriorStyleMap interiorStyleMap, TextStyleMap textStyleMap, FormulaMap formulaMap, in ContentCell[] cells,
        in HashSet<uint> customCells)
    {
        foreach (var index in indices)
        {
            var interiorStyle = interiorStyleMap.GetStyleForCell(index);
            var textStyle = textStyleMap.GetStyleForCell(index);
            var contents = Text.FromInline(new BooleanRun(definition.Value, textStyle));
            var formula = formulaMap.GetFormulaForCell(index);
            cells[index] = new ContentCell(contents, interiorStyle, formula);
            customCells.Add(index);
        }
    }

    /// <summary>
    /// Dispatches on the runtime type of the preset's definition. A null or unrecognised definition
    /// falls to the default branch and throws SerializationException.
    /// </summary>
    private static void CreateCustomCells(Preset<ICustomData> preset, InteriorStyleMap interiorStyleMap, TextStyleMap textStyleMap, FormulaMap formulasMap, in ContentCell[] cells, in HashSet<uint> customCells)
    {
        switch (preset.Definition)
        {
            case CustomBlankData: CreateCustomBlankCells(preset.Indices, interiorStyleMap, formulasMap, in cells, in customCells); break;
            case CustomBooleanData booleanData: CreateCustomBooleanCells(booleanData, preset.Indices, interiorStyleMap, textStyleMap, formulasMap, in cells, in customCells); break;
            case CustomTextData textData: CreateCustomTextCells(textData, preset.Indices, interiorStyleMap, textStyleMap, formulasMap, in cells, in customCells); break;
            case DelayedCustomComplexTextData delayedComplexData: CreateCustomComplexTextCells(delayedComplexData, preset.Indices, interiorStyleMap, textStyleMap, formulasMap, in cells, in customCells); break;
            default: throw new SerializationException($"Unknown custom cell definition: [{preset.Definition}]");
        }
    }

    private static void CreateCustomComplexTextCells(DelayedCustomComplexTextData definition, ImmutableArray<uint> indices, InteriorStyleMap interiorStyleMap, TextStyleMap textStyleMap, FormulaMap formulaMap,
        in ContentCell[] cells, in HashSet<uint> customCells)
    {
        // The text is extracted once before the loop, and each index then receives that same Text
        // instance.
        var value = ExtractDelayedDefinition(definition);
        foreach (var index in indices)
        {
            var interiorStyle = interiorStyleMap.GetStyleForCell(index);
            var formula = formulaMap.GetFormulaForCell(index);
            cells[index] = new ContentCell(value, interiorStyle, formula);
            customCells.Add(index);
        }
    }

    private static void CreateCustomTextCells(CustomTextData definition, ImmutableArray<uint> indices, InteriorStyleMap interiorStyleMap, TextStyleMap textStyleMap, FormulaMap formulaMap, in ContentCell[] cells,
        in HashSet<uint> customCells)
    {
        foreach (var index in indices)
        {
            var interiorStyle = interiorStyleMap.GetStyleForCell(index);
            var textStyle = textStyleMap.GetStyleForCell(index);
            var contentText = Text.FromInline(new TextRun(definition.Text, textStyle));
            var formula = formulaMap.GetFormulaForCell(index);
            cells[index] = new ContentCell(contentText, interiorStyle, formula);
            customCells.Add(index);
        }
    }

    private static ContentCell CreateDateTimeCell(DateTimeFormatDefinition definition, LongOrDouble value, uint cellIndex, TextStyleMap textStyleMap, InteriorStyleMap interiorStyleMap, FormulaMap formulaMap)
    {
        var interiorStyle = interiorStyleMap.GetStyleForCell(cellIndex);
        var textStyle = textStyleMap.GetStyleForCell(cellIndex);
        // The long value is read as DateTime.ToBinary output, which encodes the ticks together
        // with the Kind. An invalid value makes DateTime.FromBinary throw ArgumentException.
        var dateTime = DateTime.FromBinary(value.LongValue);
        var dateTimeInvariantFormat = new DateTimeInvariantFormat(definition.Pattern);
        var textObject = Text.FromInline(new DateTimeRun(new DateTimeInvariant(dateTime, dateTimeInvariantFormat), textStyle));
        var formula = formulaMap.GetFormulaForCell(cellIndex);

        var cell = new ContentCell(textObject, interiorStyle, formula);
        return cell;
    }

    private static ContentCell CreateNumberInvariantCell(NumberInvariantFormatDefinition definition, LongOrDouble value, uint cellIndex, TextStyleMap textStyleMap, InteriorStyleMap interiorStyleMap, FormulaMap formulaMap)
    {
        var interiorStyle = interiorStyleMap.GetStyleForCell(cellIndex);
        var textStyle = textStyleMap.GetStyleForCell(cellIndex);
        // The format is always CompositeNumberFormat.DefaultInvariant. No field of the definition
        // is read.
        var textObject = Text.FromInline(new NumberRun(new Number(value.DoubleValue, CompositeNumberFormat.DefaultInvariant), textStyle));
        var formula = formulaMap.GetFormulaForCell(cellIndex);

        var cell = new ContentCell(textObject, interiorStyle, formula);
        return cell;
    }

    private static ContentCell CreateNumericCell(LongOrDouble value, uint cellIndex, NumberFormatMap numberFormatMap, TextStyleMap textStyleMap, InteriorStyleMap interiorStyleMap, FormulaMap formulaMap)
    {
        var numberFormat = numberFormatMap.GetNumberFormatForCell(cellIndex);

        // The cell kind is chosen by the type of this index's number format. A null or unknown
        // format matches only the discard arm and throws.
        var cell = numberFormat switch
        {
            DateTimeFormatDefinition d => CreateDateTimeCell(d, value, cellIndex, textStyleMap, interiorStyleMap, formulaMap),
            NumberInvariantFormatDefinition f => CreateNumberInvariantCell(f, value, cellIndex, textStyleMap, interiorStyleMap, formulaMap),
            CompositeNumberFormatDefinition c => CreateCompositeNumberCell(c, value, cellIndex, textStyleMap, interiorStyleMap, formulaMap),
            _ => throw new SerializationException($"Could not deserialize the unknown number format: [{numberFormat}]")
        };
        return cell;
    }

    private static Text ExtractDelayedDefinition(DelayedCustomComplexTextData data)
    {
        // The explicit cast throws InvalidCastException if the value is not a Text. A null value
        // becomes Text.Empty.
        var metaData = data.MetaObject.GetValue(null);
        var value = (Text)metaData ?? Text.Empty;
        return value;
    }

    /// <summary>
    /// Column-major linear index. For example, with 3 rows, column 2 and row 1 give 2 * 3 + 1 = 7.
    /// </summary>
    private static uint GetCellIndex(uint columnIndex, uint rowIndex, uint rowCount)
    {
        var dimensionIndex = columnIndex * rowCount + rowIndex;
        return dimensionIndex;
    }

    /// <summary>
    /// Inverse of the column-major layout. For example, with 3 rows, index 7 gives column 7 / 3 = 2
    /// and row 7 % 3 = 1.
    /// </summary>
    private static (int columnIndex, int rowIndex) GetColumnAndRowIndex(int cellIndex, int rowCount)
    {
        var columnIndex = cellIndex / rowCount;
        var rowIndex = cellIndex % rowCount;
        return (columnIndex, rowIndex);
    }

    /// <summary>
    /// Returns the first index at or after candidate that no custom preset has claimed.
    /// </summary>
    private static uint GetNextCellIndexForNumericData(uint candidate, HashSet<uint> customCells)
    {
        while (customCells.Contains(candidate))
        {
            candidate++;
        }
        return candidate;
    }

    /// <summary>
    /// Builds the result in a mutable builder to avoid copying the immutable dictionary on each
    /// add. Add throws if two slots produce the same key.
    /// </summary>
    private static ImmutableDictionary<CellDataKey, ContentCell> ToCellDictionary(ContentCell[] cells, ImmutableArray<DataDimensionDefinition> columns, ImmutableArray<DataDimensionDefinition> rows)
    {
        var builder = ImmutableDictionary.CreateBuilder<CellDataKey, ContentCell>();
        for (var cellIndex = 0; cellIndex < cells.Length; cellIndex++)
        {
            var cell = cells[cellIndex];
            var cellKey = CalculateCellKey(cellIndex, columns, rows);
            builder.Add(cellKey, cell);
        }

        var newCollection = builder.ToImmutable();
        return newCollection;
    }
}
