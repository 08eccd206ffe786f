/*
 * Converts table definitions and their cell data into Oak table objects, and builds chart
 * positions, deterministic keys and rule modifiers. ConvertTableWithDataConnection stores the
 * canvas color schemes in an instance field, converts the table, then turns the first sheet of a
 * linked workbook into embedded data behind an EmbeddedDataService. Any non-empty cells the table
 * already held are kept as sparse overrides over an empty base layer. Cell conversion caches a
 * number-format parser per grid and splits multi-line strings into paragraphs. ConvertRules reads
 * the same color-scheme field, so it relies on the field set by an earlier call.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Text;

using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Cryptography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Converts a Grunt ContentModel (<see cref="TemplateDefinition"/>) to a Oak API <see cref="DocumentModel"/>.
/// This is the inverse of <see cref="ContentModelExporter"/> and enables GruntApp to
/// operate in API mode by composing the full import pipeline:
/// Text → Grunt.Interchange parser → ContentModel → ContentModelImporter → Oak API DocumentModel.
/// </summary>
public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Converts a Table definition with its Workbook data connection into a TableObject
    /// with an embedded data service.
    /// </summary>
    /// <param name="tableDef">The CM Table definition.</param>
    /// <param name="canvasWorkbooks">The workbooks from the parent Canvas, used to look up cell data by WorkbookKey.</param>
    /// <param name="canvasColorSchemes">Optional color schemes from the parent Canvas, used to resolve RGB colors.</param>
    public (TableObject TableObject, IDataService? DataService) ConvertTableWithDataConnection(
        Table tableDef,
        IReadOnlyList<Workbook>? canvasWorkbooks,
        IReadOnlyList<ColorSchemeDefinition>? canvasColorSchemes = null)
    {
        // The field is set before ConvertTable runs and stays set afterwards, so later rule
        // conversion sees the schemes from the most recent call.
        _canvasColorSchemes = canvasColorSchemes;
        var tableObject = ConvertTable(tableDef);

        // A table with no data connection is returned as converted, with no service.
        if (tableDef.DataConnection is not { } dataConnection)
            return (tableObject, null);

        // Only workbook connections are handled. Any other connection type, or a null workbook
        // list, falls through to the final return with no service and no diagnostic.
        if (dataConnection is WorkbookDataConnection workbookDataConnection && canvasWorkbooks is not null)
        {
            // Workbooks are matched by key. If several share the key, the first one wins.
            var targetWorkbook = canvasWorkbooks.FirstOrDefault(wb => wb.Key == workbookDataConnection.WorkbookKey);
            if (targetWorkbook is null)
            {
                // A missing workbook is not fatal. It adds a warning and the table keeps only its
                // own converted content.
                _diagnostics.Add(new ConversionDiagnostic(
                    DiagnosticSeverity.Warning,
                    $"Workbook '{workbookDataConnection.WorkbookKey}' referenced by data connection not found in canvas workbooks",
                    nameof(ConvertTableWithDataConnection)));
                return (tableObject, null);
            }

            // Only the first sheet is read, and only when it is a Spreadsheet with dense cells.
            // Other layouts return no service, without a diagnostic.
            if (targetWorkbook.Sheets.Count <= 0 ||
                targetWorkbook.Sheets[0] is not Spreadsheet { Cells: DenseCells denseCells })
            {
                return (tableObject, null);
            }

            // Passing the table's own column and row definitions lets the service data reuse the
            // same dimension keys by position, so the override keys built below address the same
            // cells.
            var embeddedData = ConvertDenseCellsToEmbeddedData(denseCells,
                tableObject.Data.Columns, tableObject.Data.Rows);

            // Keep existing cell content as overrides on top of an empty base layer
            var currentData = tableObject.Data;

            // Collect overrides
            var overridesBuilder = ImmutableDictionary.CreateBuilder<CellDataKey, ContentCell>();
            // Every column/row pair of the table is probed, and only cells whose content is not
            // empty become overrides.
            foreach (var col in currentData.Columns)
            {
                foreach (var row in currentData.Rows)
                {
                    var key = new CellDataKey(col.Key, row.Key);
                    var cell = currentData.TryGetCell(key);
                    if (cell is not null && !cell.Content.IsEmpty)
                    {
                        overridesBuilder.Add(key, cell);
                    }
                }
            }

            // With no overrides the table keeps its original data object. Only when something must
            // be preserved is its data replaced by the layered form.
            if (overridesBuilder.Count > 0)
            {
                // Combine an empty base layer with existing overrides
                var baseRawData = RawDataExtensions.ToDenseDataStorage(RawData<ContentCell>
                    .CreateBuilder(currentData.Columns.Length, currentData.Rows.Length)
                    .ToImmutable(currentData.Columns, currentData.Rows));

                var overrides = new SparseDataStorage(overridesBuilder.ToImmutable());
                var baseData = new EmbeddedData(baseRawData);
                var mergedOverridableData = new EmbeddedOverridableData(baseData, overrides);
                // WithData is reached through the IDataDrivenPageObject interface, and its result
                // is cast back to TableObject.
                tableObject = (TableObject)((IDataDrivenPageObject)tableObject).WithData(mergedOverridableData);
            }

            // Create a DataService with the converted cells (service always has the explicit GUID key)
            var dataServiceKey = AsKey<DataServiceKey>(DeterministicGuid(workbookDataConnection.WorkbookKey));
            var dataService = EmbeddedDataService.Create(dataServiceKey, embeddedData);

            // This links the table to the service, so the base values come from the service while
            // the overrides stay embedded in the table.
            tableObject = tableObject.WithDataSourceKey(dataServiceKey);

            return (tableObject, dataService);
        }

        return (tableObject, null);
    }

    private static TableObject ApplyStructure(
        TableObject tableObject,
        IReadOnlyList<RowDefinition>? rowDefs,
        IReadOnlyList<ColumnDefinition>? columnDefs)
    {
        // With neither list given, the table keeps its existing structure untouched.
        if (rowDefs is null && columnDefs is null)
            return tableObject;

        var dataStructure = tableObject.Data;
        var dataRows = dataStructure.Rows;
        var dataColumns = dataStructure.Columns;

        // Build row structure: pair each RowDefinition with the corresponding data row DataDimensionKey.
        // If fewer definitions than data rows, missing rows get default star-sized, untagged entries.
        var rowDimensions = BuildRowDimensions(dataRows, rowDefs);
        // Column dimensions are built the same way as rows: definitions apply by position, and any
        // extra data columns get defaults.
        var colDimensions = BuildColumnDimensions(dataColumns, columnDefs);

        var rowStructure = new DimensionStructure(colDimensions, ImmutableHashSet.Create<StructureDimensionKey>(), null, null);
        var colStructure = new DimensionStructure(rowDimensions, ImmutableHashSet.Create<StructureDimensionKey>(), null, null);

        var structure = new Structure(rowStructure, colStructure, Structure.CurrentVersion);
        return tableObject.WithStructure(structure);
    }

    /// <summary>
    /// Builds one structure entry per data row. The first rowDefs.Count rows take size, visibility
    /// and dimension type from their definition, and the rest get star size and Content type.
    /// </summary>
    private static ImmutableArray<StructureDimensionDefinition> BuildRowDimensions(
        ImmutableArray<DataDimensionDefinition> dataRows,
        IReadOnlyList<RowDefinition>? rowDefs)
    {
        var builder = ImmutableArray.CreateBuilder<StructureDimensionDefinition>(dataRows.Length);
        var defCount = rowDefs?.Count ?? 0;

        for (var i = 0; i < dataRows.Length; i++)
        {
            var size = GridLength.Star;
            DimensionType dimensionType = DimensionType.Content;
            bool? visible = null;

            // Definitions beyond the number of data rows are ignored, because the loop runs over
            // data rows only.
            if (i < defCount)
            {
                var rowDef = rowDefs![i];
                size = ParseGridLength(rowDef);
                // Only hidden rows get an explicit false. Visible rows are left unset (null)
                // rather than true.
                visible = rowDef.Hidden ? false : null;
                if (rowDef.DimensionType is not null)
                    dimensionType = ParseDimensionType(rowDef.DimensionType);
            }

            var dataRowKey = dataRows[i].Key;
            // The structure key is derived from the data row key, so the same data row always
            // yields the same structure key.
            var structureKey = Structure.GenerateDeterministicStructureKey(dataRowKey);
            builder.Add(new StructureDimensionDefinition(
                structureKey,
                dataRowKey,
                size,
                customName: null,
                dimensionType,
                isVisible: visible));
        }

        return builder.ToImmutable();
    }

    private static ImmutableArray<StructureDimensionDefinition> BuildColumnDimensions(
        ImmutableArray<DataDimensionDefinition> dataColumns,
        IReadOnlyList<ColumnDefinition>? columnDefs)
    {
        var builder = ImmutableArray.CreateBuilder<StructureDimensionDefinition>(dataColumns.Length);
        // A null list counts as zero definitions, so every column gets the defaults.
        var defCount = columnDefs?.Count ?? 0;

        for (var i = 0; i < dataColumns.Length; i++)
        {
            var size = GridLength.Star;
            bool? visible = null;
            DimensionType dimensionType = DimensionType.Content;

            if (i < defCount)
            {
                var colDef = columnDefs![i];
                size = ParseGridLength(colDef);
                visible = colDef.Hidden ? false : null;
                if (colDef.DimensionType is not null)
                    dimensionType = ParseDimensionType(colDef.DimensionType);
            }

            var dataColKey = dataColumns[i].Key;
            var structureKey = Structure.GenerateDeterministicStructureKey(dataColKey);
            builder.Add(new StructureDimensionDefinition(
                structureKey,
                dataColKey,
                size,
                customName: null,
                dimensionType,
                isVisible: visible));
        }

        // MoveToImmutable needs Count to equal the capacity. This holds because exactly one entry
        // is added per data column.
        return builder.MoveToImmutable();
    }

    /// <summary>
    /// Each data point's value is converted in turn. Each point also yields a column definition
    /// named by its Key, with a fresh random GUID, and there is one row named "R1".
    /// </summary>
    private static EmbeddedOverridableData ConvertDataPoints(IReadOnlyList<DataPoint> dataPoints)
    {
        var rowCount = dataPoints.Count;
        var builder = RawData<ContentCell>.CreateBuilder(rowCount, 1);

        for (int i = 0; i < rowCount; i++)
        {
            builder[i, 0] = ConvertCellValue(dataPoints[i].Value);
        }

        // Guid.NewGuid makes these dimension keys differ on every import, unlike the hashed
        // service keys.
        var columns = ImmutableArray.ToImmutableArray(dataPoints.Select(dp => new DataDimensionDefinition(new DataDimensionKey(Guid.NewGuid()), dp.Key, true)));
        var rows = ImmutableArray.Create(new DataDimensionDefinition(new DataDimensionKey(Guid.NewGuid()), "R1", true));
        var rawData = builder.ToImmutable(columns, rows);
        return new EmbeddedOverridableData(new EmbeddedData(RawDataExtensions.ToDenseDataStorage(rawData)));
    }

    private static EmbeddedOverridableData ConvertDenseCells(DenseCells denseCells)
    {
        return new EmbeddedOverridableData(ConvertDenseCellsToEmbeddedData(denseCells));
    }

    private static EmbeddedData ConvertDenseCellsToEmbeddedData(DenseCells denseCells)
    {
        return ConvertDenseCellsToEmbeddedData(denseCells, null, null);
    }

    /// <summary>
    /// Transposes the column-first ContentModel grid into RawData. It pads short columns with empty
    /// cells, and reuses caller-supplied dimension definitions by index where available.
    /// </summary>
    private static EmbeddedData ConvertDenseCellsToEmbeddedData(
        DenseCells denseCells,
        ImmutableArray<DataDimensionDefinition>? existingColumns,
        ImmutableArray<DataDimensionDefinition>? existingRows)
    {
        // The column count comes from the outer Values list. Max throws on an empty list, so at
        // least one column is required.
        var columnCount = denseCells.Values.Count; // CM stores columns in Values
        // The row count is the longest column. For example, columns holding 3 and 5 values give 5
        // rows.
        var rowCount = denseCells.Values.Max(x => x.Count);

        // Parse each unique number format string once and cache the result.
        // Many cells share the same format string ("#,##0", "0.00 \"kg\"", etc.)
        var formatParser = new CompositeNumberFormatParser();
        // Formats are parsed with invariant-culture localization, so format strings are read the
        // same regardless of the machine's culture.
        var locInfo = NumberFormatLocalizationInfo.FromCulture(CultureInfo.InvariantCulture);

        var builder = RawData<ContentCell>.CreateBuilder(rowCount, columnCount);

        // Source data: denseCells.Values[col][row] — column-first layout.
        // Destination: builder[row, col] — row-first layout for RawData<T>.CreateBuilder(rowCount, columnCount).
        for (int col = 0; col < columnCount; col++)
        {
            var columnValues = denseCells.Values[col];
            // NumberFormats and Formulas are optional and may be shorter than Values. A missing
            // list, column or cell gives null for that cell.
            var colFormats = denseCells.NumberFormats is not null && col < denseCells.NumberFormats.Count
                ? denseCells.NumberFormats[col]
                : null;
            var colFormulas = denseCells.Formulas is not null && col < denseCells.Formulas.Count
                ? denseCells.Formulas[col]
                : null;

            for (int row = 0; row < columnValues.Count; row++)
            {
                int cellIndex = row;
                var numFmt = colFormats is not null && cellIndex < colFormats.Count
                    ? colFormats[cellIndex]
                    : null;
                var formula = colFormulas is not null && cellIndex < colFormulas.Count
                    ? colFormulas[cellIndex]
                    : null;

                // Each cell carries its own format string and formula into the converter. The
                // shared parser and localization info avoid re-creating them per cell.
                builder[row, col] = ConvertCellValue(columnValues[row], numFmt, formatParser, locInfo, formula);
            }

            // Fill remaining rows if this column has fewer cells than max
            for (int row = columnValues.Count; row < rowCount; row++)
            {
                // Padding cells use the Null kind, so they become empty text with no formula.
                builder[row, col] = ConvertCellValue(CellValue.Null(), null, formatParser, locInfo);
            }
        }

        // Existing definitions are taken by index so keys line up with the caller's data.
        // Positions past their length get new definitions with random keys and names such as "C1",
        // "C2".
        var columns = ImmutableArray.ToImmutableArray(
            Enumerable.Range(0, rowCount)
                .Select(i => existingColumns is not null && i < existingColumns.Value.Length
                    ? existingColumns.Value[i]
                    : new DataDimensionDefinition(new DataDimensionKey(Guid.NewGuid()), $"C{i + 1}", true)));

        var rows = ImmutableArray.ToImmutableArray(
            Enumerable.Range(0, columnCount)
                .Select(i => existingRows is not null && i < existingRows.Value.Length
                    ? existingRows.Value[i]
                    : new DataDimensionDefinition(new DataDimensionKey(Guid.NewGuid()), $"R{i + 1}", true)));

        var rawData = builder.ToImmutable(columns, rows);
        return new EmbeddedData(RawDataExtensions.ToDenseDataStorage(rawData));
    }

    private static ContentCell ConvertCellValue(CellValue value)
    {
        return ConvertCellValue(value, null, null, null, null);
    }

    /// <summary>
    /// Builds a ContentCell from a value. Numbers use the parsed format, booleans become a
    /// BooleanRun, strings are parsed as inline text, and Null or unknown kinds give empty text.
    /// </summary>
    private static ContentCell ConvertCellValue(
        CellValue value,
        string? numberFormat,
        CompositeNumberFormatParser? formatParser,
        NumberFormatLocalizationInfo? locInfo,
        string? formula = null)
    {
        static Text ParseString(string text)
        {
            // Multi-line values must produce one oak Paragraph per line.
            if (text.Contains('\n', StringComparison.Ordinal))
            {
                var parts = text.Split('\n');
                var blocks = new IBlock[parts.Length];
                for (var i = 0; i < parts.Length; i++)
                {
                    blocks[i] = s_stringToInlineParser.TryParse(
                            parts[i], CultureInfo.InvariantCulture, TextStyle.Empty, out var pInline)
                        ? Paragraph.FromInline(pInline)
                        : Paragraph.Empty;
                }

                return Text.FromBlocks(blocks);
            }

            // A single-line string that the inline parser rejects yields empty text.
            if (!s_stringToInlineParser.TryParse(text, CultureInfo.InvariantCulture, TextStyle.Empty, out var inline))
                return Text.Empty;

            return Text.FromInline(inline);
        }

        ICompositeNumberFormat format = CompositeNumberFormat.DefaultInvariant;
        // A null format, the literal "General", or no parser all leave the default invariant
        // format in place. The "General" comparison is case-sensitive.
        if (numberFormat is not null && numberFormat != "General" && formatParser is not null)
        {
            try
            {
                // Any exception from parsing is swallowed, so a bad format string never fails the
                // cell. The value still appears, with default formatting.
                format = formatParser.Parse(numberFormat, locInfo);
            }
            catch
            {
                // If the format string can't be parsed, fall back to the default invariant format.
            }
        }

        Text text = value.Kind switch
        {
            CellKind.Integer => Text.FromInline(new NumberRun(new Number(value.GetInt64(), format), TextStyle.Empty)),
            CellKind.Double => Text.FromInline(new NumberRun(new Number(value.GetDouble(), format), TextStyle.Empty)),
            CellKind.Boolean => Text.FromInline(new BooleanRun(value.GetBoolean(), TextStyle.Empty)),
            CellKind.String => ParseString(value.GetString()),
            CellKind.Null => Text.Empty,
            _ => Text.Empty
        };

        // The formula is stored alongside the converted text. Interior style is always empty here.
        return new ContentCell(text, InteriorStyle.Empty, formula);
    }

    private static GridLength ParseGridLength(DimensionDefinition def)
    {
        // The unit match is case-sensitive. "auto" ignores Value, and any other unit, including
        // null, is read as a star weight of Value.
        return def.Unit switch
        {
            "auto" => GridLength.Auto,
            "pixel" => new GridLength(def.Value, GridUnitType.Pixel),
            _ => new GridLength(def.Value, GridUnitType.Star)
        };
    }

    /// <summary>
    /// Returns a <see cref="CustomPositionDefinition"/> from the CM
    /// <see cref="Point"/> and <see cref="Size"/> values.
    /// </summary>
    public static IPositionDefinition GetPosition(Point? position, Size? size)
    {
        // A missing size falls back to 200 by 200, and a missing position to (60, 60). For
        // example, both null gives the rectangle (60, 60, 200, 200).
        var defaultSize = new Dratanor.Library.Geometry.Size(200, 200);
        var resolvedSize = size is { } sz ? new Dratanor.Library.Geometry.Size(sz.Width, sz.Height) : defaultSize;

        // If no position, default to a reasonable offset from origin
        var bounds = position is { } pt
            ? new Dratanor.Library.Geometry.Rectangle(new Dratanor.Library.Geometry.Point(pt.X, pt.Y), resolvedSize)
            : new Dratanor.Library.Geometry.Rectangle(new Dratanor.Library.Geometry.Point(60, 60), resolvedSize);

        return CustomPositionDefinition.Create(bounds);
    }

    /// <summary>
    /// Returns a <see cref="CustomPositionDefinition"/> for a chart legend based on the CM chart's position
    /// and any <see cref="ChartLegendInline.Position"/> hint.
    /// </summary>
    public static IPositionDefinition GetLegendPosition(global::Grunt.Interchange.V1.ContentModel.Definitions.Chart chartDef, IPositionDefinition chartPosition)
    {
        // Each coordinate prefers the resolved chart bounds, then the raw definition, then the
        // defaults of 60 for position and 200 for size.
        var cmBounds = chartPosition.GetBounds();
        var chartX = cmBounds?.X ?? chartDef.Position?.X ?? 60;
        var chartY = cmBounds?.Y ?? chartDef.Position?.Y ?? 60;
        var chartW = cmBounds?.Width ?? chartDef.Size?.Width ?? 200;
        var chartH = cmBounds?.Height ?? chartDef.Size?.Height ?? 200;

        // Legends that are not inline have no position hint and are placed on the right.
        var legendPosition = chartDef.Legend is ChartLegendInline inline ? inline.Position : LegendPosition.Right;

        double lx, ly, lw, lh;
        switch (legendPosition)
        {
            // Worked example for a chart at (60, 60) sized 200 by 200. Bottom gives (60, 260, 200,
            // 50), Top gives (60, 10, 200, 50), Left gives (-40, 60, 100, 100), and Right gives
            // (260, 60, 100, 100).
            case LegendPosition.Bottom:
                lx = chartX;
                ly = chartY + chartH;
                lw = chartW;
                lh = 50;
                break;
            case LegendPosition.Top:
                lx = chartX;
                // Top and Left subtract a fixed 50 or 100, so a chart near the origin can put its
                // legend at negative coordinates.
                ly = chartY - 50;
                lw = chartW;
                lh = 50;
                break;
            case LegendPosition.Left:
                lx = chartX - 100;
                ly = chartY;
                lw = 100;
                lh = 100;
                break;
            default: // Right
                lx = chartX + chartW;
                ly = chartY;
                lw = 100;
                lh = 100;
                break;
        }

        return CustomPositionDefinition.Create(new Dratanor.Library.Geometry.Rectangle(lx, ly, lw, lh));
    }

    // --- Modifier rule conversion ---

    /// <summary>
    /// Deterministically converts a name string to a GUID using Murmur128.
    /// </summary>
    private static Guid DeterministicGuid(string name)
    {
        // A seeded hasher makes the result depend only on the seed and the UTF-8 bytes of the
        // name, so equal names always map to equal GUIDs. A null name is hashed as the empty
        // string.
        var h3 = new MurmurHash3(c_keyHashSeed);
        // The Guid constructor needs exactly 16 bytes, which matches the 128-bit hash output.
        return new Guid(h3.ComputeHash(Encoding.UTF8.GetBytes(name ?? string.Empty)));
    }

    /// <summary>
    /// Reinterprets a <see cref="Guid"/> as a strongly-typed semantic GUID key struct using a same-layout
    /// bit-cast. All our GUID-backed keys are <c>readonly record struct</c> wrappers around a single
    /// <see cref="Guid"/> field.
    /// </summary>
    private static TKey AsKey<TKey>(Guid guid) where TKey : unmanaged
    {
        // BitCast copies the bits without conversion, and the source and target types must be the
        // same size. Any unmanaged key type of GUID size is accepted without further checking.
        return System.Runtime.CompilerServices.Unsafe.BitCast<Guid, TKey>(guid);
    }

    /// <summary>
    /// Converts a list of CM Rules into an Oak API ModifierCollection.
    /// </summary>
    private ModifierCollection ConvertRules(
        IReadOnlyList<Rule> rules,
        Dictionary<string, int> rowKeyToIndex,
        Dictionary<string, int> colKeyToIndex,
        ImmutableArray<DataDimensionDefinition> dataRows,
        ImmutableArray<DataDimensionDefinition> dataColumns,
        Dictionary<string, TagKey> tagNameToKey)
    {
        // This map is filled by PreAssignFlatKeys before any rule is converted, and it is shared
        // through the context during conversion.
        var ruleIndexToModifierKey = new Dictionary<int, ModifierKey>();
        PreAssignFlatKeys(rules, ruleIndexToModifierKey);

        // One context object carries the lookups, the color schemes from the field and the
        // diagnostics list, so every nested conversion writes to the same diagnostics.
        var ctx = new RuleConversionContext
        {
            RowKeyToIndex = rowKeyToIndex,
            ColKeyToIndex = colKeyToIndex,
            DataRows = dataRows,
            DataColumns = dataColumns,
            TagNameToKey = tagNameToKey,
            RuleIndexToModifierKey = ruleIndexToModifierKey,
            CanvasColorSchemes = _canvasColorSchemes,
            Diagnostics = _diagnostics,
        };

        // The index is passed by reference as a single running position over the rules, advanced
        // as ConvertRuleList consumes them.
        int index = 0;

        // Parse the root rule group within the shared context
        var topModifiers = ConvertRuleList(rules, ctx, ref index);
        // Only the modifiers returned for the root group are placed directly in the collection.
        return new ModifierCollection(topModifiers);
    }
}
