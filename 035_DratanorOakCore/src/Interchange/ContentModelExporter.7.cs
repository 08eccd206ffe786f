/*
 * Converts runtime document data into content model V1 interchange objects: workbooks of dense
 * cell grids, row and column definitions, axis number formats and rules. Tags, rows and columns
 * get readable export keys built from a slug, a 28-bit hash and, for dimensions, their position.
 * Both workbook exporters share ExportDenseCells and differ only in how they build cell keys and
 * fetch cells. ExportRules takes those key maps as parameters, so they are built before it runs,
 * and it passes them to single-modifier export through a RuleExportContext.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Text;
using Grunt.Interchange.V1.ContentModel.Definitions;
using ElementsPri = Dratanor.Elements.Primitives;
using ElementsTbl = Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Exports runtime Oak documents to content model V1.
/// </summary>
public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Copies only settings whose mode is Manual into the export; a setting in any other mode
    /// becomes null and is left out. Returns null when nfs is null or when no manual setting
    /// survives.
    /// </summary>
    private static global::Grunt.Interchange.V1.ContentModel.Definitions.AxisNumberFormat? ExportAxisNumberFormat(Dratanor.Oak.Core.Modification.Modifiers.NumberFormatSettingsContainer nfs)
    {
        if (nfs == null)
        {
            return null;
        }

        // Check individual components
        string? thousandSeparator = nfs.ThousandSeparator.Mode == SettingMode.Manual
            ? nfs.ThousandSeparator.Value.GetValueOrDefault()
            : null;

        string? decimalSymbol = nfs.DecimalSymbol.Mode == SettingMode.Manual
            ? nfs.DecimalSymbol.Value
            : null;

        int? decimalCount = nfs.DecimalCount.Mode == SettingMode.Manual
            ? nfs.DecimalCount.Value
            : null;

        int? magnitude = nfs.Magnitude.Mode == SettingMode.Manual
            ? nfs.Magnitude.Value
            : null;

        // A Manual prefix or postfix also needs a non-empty value; an empty string counts as
        // unset, like a non-Manual one.
        string? prefix = nfs.Prefix.Mode == SettingMode.Manual && !string.IsNullOrEmpty(nfs.Prefix.Value)
            ? nfs.Prefix.Value
            : null;

        // The runtime Postfix setting is written to the interchange Suffix field.
        string? suffix = nfs.Postfix.Mode == SettingMode.Manual && !string.IsNullOrEmpty(nfs.Postfix.Value)
            ? nfs.Postfix.Value
            : null;

        // Values outside the three known modes map to null, so they are treated the same as a
        // non-Manual setting.
        string? negativeDisplay = nfs.NegativeDisplay.Mode == SettingMode.Manual
            ? nfs.NegativeDisplay.Value switch
            {
                Dratanor.Data.NumberFormatting.NegativeDisplayMode.MinusSign => "minusSign",
                Dratanor.Data.NumberFormatting.NegativeDisplayMode.Parentheses => "parentheses",
                Dratanor.Data.NumberFormatting.NegativeDisplayMode.Absolute => "absolute",
                _ => null
            }
            : null;

        // Same mapping as negative display: an unknown zero-display mode becomes null.
        string? zeroDisplay = nfs.ZeroDisplay.Mode == SettingMode.Manual
            ? nfs.ZeroDisplay.Value switch
            {
                Dratanor.Data.NumberFormatting.ZeroDisplayMode.Zero => "zero",
                Dratanor.Data.NumberFormatting.ZeroDisplayMode.Dash => "dash",
                Dratanor.Data.NumberFormatting.ZeroDisplayMode.Empty => "empty",
                _ => null
            }
            : null;

        // If all values are null, return null
        if (thousandSeparator == null &&
            decimalSymbol == null &&
            decimalCount == null &&
            magnitude == null &&
            prefix == null &&
            suffix == null &&
            negativeDisplay == null &&
            zeroDisplay == null)
        {
            // Returns null instead of an object with every field null, so the caller can omit the
            // format entirely.
            return null;
        }

        return new global::Grunt.Interchange.V1.ContentModel.Definitions.AxisNumberFormat
        {
            ThousandSeparator = thousandSeparator,
            DecimalSymbol = decimalSymbol,
            DecimalCount = decimalCount,
            Magnitude = magnitude,
            Prefix = prefix,
            Suffix = suffix,
            NegativeDisplay = negativeDisplay,
            ZeroDisplay = zeroDisplay
        };
    }



    /// <summary>
    /// Exports a readable data service (e.g. a <see cref="Dratanor.Data.DataServices.DataService"/>) as a
    /// content model V1 workbook. Returns <c>null</c> if the data service is not readable or has no
    /// populated dimensions.
    /// </summary>
    /// <remarks>
    /// General number formats are omitted; non-General formats are preserved per cell.
    /// Whole-axis number formats are not represented.
    /// </remarks>
    public static (Workbook Workbook, string StructureKey)? ExportDataServiceWorkbook(Dratanor.Data.DataServices.IDataService dataService)
    {
        // Only data that implements IReadableData can be read cell by cell; any other data yields
        // null.
        if (dataService.Data is not Dratanor.Data.Infrastructure.IReadableData readable)
        {
            return null;
        }

        var columns = readable.Columns;
        var rows = readable.Rows;
        // Null is returned when either axis is empty, because the dense grid would then hold no
        // cells.
        if (rows.Length == 0 || columns.Length == 0)
        {
            return null;
        }

        // Cell keys pair the column's Key with the row's Key, looked up by index in the readable
        // data's own arrays.
        var cells = ExportDenseCells(
            columns.Length,
            rows.Length,
            (col, row) => new Dratanor.Data.Infrastructure.CellDataKey(columns[col].Key, rows[row].Key),
            key => readable.GetCell(key));

        // The Id formatted with "N" is used both as the workbook Key and as the second element of
        // the returned tuple.
        var structureKey = dataService.Key.Id.ToString("N");

        var workbook = new Workbook
        {
            Key = structureKey,
            Sheets = new[]
            {
                new Spreadsheet
                {
                    // The exported sheet is marked not editable.
                    Editable = false,
                    Cells = cells
                }
            }
        };

        return (workbook, structureKey);
    }

    /// <summary>
    /// Each tag gets "tag_{hash}_{slug}". The hash is the TagKey hash code masked to 28 bits, which
    /// fits in seven hex digits, and "x7" pads it to exactly seven. For example, a masked hash of
    /// 0x1A2B3C and the name "My Tag" give "tag_01a2b3c_my_tag".
    /// </summary>
    private static Dictionary<TagKey, string> BuildTagKeyMap(TagCollection tagCollection)
    {
        var tags = tagCollection.Tags;
        var tagKeyMap = new Dictionary<TagKey, string>(tags.Length);
        // Comparison ignores case, so keys that differ only in letter case still count as a
        // collision.
        var usedKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var tag in tags)
        {
            var slug = Slugify(tag.Name);
            var shortHash = (tag.TagKey.GetHashCode() & 0x0FFFFFFF).ToString("x7");
            var baseKey = $"tag_{shortHash}_{slug}";

            var exportKey = baseKey;
            var suffix = 2;
            // On a collision, a counter starting at 2 is appended: the second "tag_x_a" becomes
            // "tag_x_a_2" and the third becomes "tag_x_a_3". The loop stops at the first key not
            // yet in the set.
            while (!usedKeys.Add(exportKey))
            {
                exportKey = $"{baseKey}_{suffix}";
                suffix++;
            }

            // If two tags share a TagKey, the later one overwrites the map entry, but the earlier
            // export key stays reserved in usedKeys.
            tagKeyMap[tag.TagKey] = exportKey;
        }

        return tagKeyMap;
    }

    private static Dictionary<StructureDimensionKey, string> BuildDimensionKeyMap(
        ImmutableArray<StructureDimensionResult> dimensions,
        bool isColumn)
    {
        // The capacity is doubled because each dimension can add two entries: its own structure
        // key and a derived one.
        var keyMap = new Dictionary<StructureDimensionKey, string>(dimensions.Length * 2);

        for (var i = 0; i < dimensions.Length; i++)
        {
            var dimension = dimensions[i];
            var prefix = isColumn ? "col" : "row";
            // Columns use spreadsheet-style letters (index 0 is "a", 26 is "aa") and rows use
            // one-based numbers. For example, row index 4 gives "row_{hash}_5".
            var slug = isColumn ? GetColumnSlug(i) : (i + 1).ToString();
            var shortHash = (dimension.StructureKey.GetHashCode() & 0x0FFFFFFF).ToString("x7");
            var id = $"{prefix}_{shortHash}_{slug}";

            keyMap[dimension.StructureKey] = id;

            // The structure key that GenerateDeterministicStructureKey derives from the
            // dimension's data key maps to the same id, so lookups by that derived key also
            // resolve. TryAdd leaves any existing entry unchanged.
            var deterministicStructKey = Structure.GenerateDeterministicStructureKey(dimension.DataKey);
            keyMap.TryAdd(deterministicStructKey, id);
        }

        return keyMap;
    }

    /// <summary>
    /// Maps each dimension's data key to the export key of its structure key. Dimensions missing
    /// from structKeyMap are skipped, and when several dimensions share a data key the first one
    /// wins.
    /// </summary>
    private static Dictionary<Dratanor.Data.Infrastructure.DataDimensionKey, string> BuildDataKeyMap(
        ImmutableArray<StructureDimensionResult> dimensions,
        Dictionary<StructureDimensionKey, string> structKeyMap)
    {
        var dataKeyMap = new Dictionary<Dratanor.Data.Infrastructure.DataDimensionKey, string>(dimensions.Length);

        for (var i = 0; i < dimensions.Length; i++)
        {
            var dimension = dimensions[i];
            if (structKeyMap.TryGetValue(dimension.StructureKey, out var exportKey))
            {
                dataKeyMap.TryAdd(dimension.DataKey, exportKey);
            }
        }

        return dataKeyMap;
    }

    /// <summary>
    /// Bijective base-26 lettering, with no zero digit. Index 27 gives n = 28, which drops to 27
    /// and yields 'b'; then n = 1 drops to 0 and yields 'a', giving "ab". Index 25 gives "z" and
    /// index 26 gives "aa".
    /// </summary>
    private static string GetColumnSlug(int index)
    {
        var builder = new StringBuilder();
        for (var n = index + 1; n > 0; n /= 26)
        {
            // Decrementing before taking the remainder is what makes 'a' stand for 1 rather than 0
            // in each place.
            n--;
            builder.Insert(0, (char)('a' + n % 26));
        }

        return builder.ToString();
    }

    /// <summary>
    /// Letters and digits (by Unicode rules) are lowercased; space, hyphen and underscore become
    /// underscores; every other character is dropped. "Q3 - Sales!" becomes "q3___sales", and
    /// trimming and collapsing then give "q3_sales".
    /// </summary>
    private static string Slugify(string name)
    {
        var builder = new StringBuilder(name.Length);
        foreach (var c in name)
        {
            if (char.IsLetterOrDigit(c)) builder.Append(char.ToLowerInvariant(c));
            else if (c is ' ' or '-' or '_') builder.Append('_');
        }

        var slug = builder.ToString().Trim('_');
        // One Replace pass turns "___" into "__", so the loop repeats until no double underscore
        // remains.
        while (slug.Contains("__"))
        {
            slug = slug.Replace("__", "_");
        }

        // A name with no usable characters, such as "!!!", yields "unnamed".
        return slug.Length > 0 ? slug : "unnamed";
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for a row whose structure key is missing, so
    /// rowKeyMap must come from the same rows. Value is always the raw size number, and Unit says
    /// whether it is read as auto, star or pixels.
    /// </summary>
    private static List<RowDefinition> ExportRowDefinitions(ImmutableArray<StructureDimensionResult> allRows, Dictionary<StructureDimensionKey, string> rowKeyMap)
    {
        var rowDefinitions = new List<RowDefinition>(allRows.Length);

        foreach (var row in allRows)
        {
            var size = row.Definition.Size;

            rowDefinitions.Add(new RowDefinition
            {
                Key = rowKeyMap[row.StructureKey],
                Unit = ToUnitString(size),
                Value = size.Value,
                Hidden = !row.IsVisible,
                DimensionType = row.Definition.DimensionType != ElementsTbl.DimensionType.Normal
                    ? MapDimensionType(row.Definition.DimensionType)
                    : null
            });
        }

        return rowDefinitions;
    }

    /// <summary>
    /// This mirrors the row export and has the same requirement that every column's structure key
    /// is in colKeyMap.
    /// </summary>
    private static List<ColumnDefinition> ExportColumnDefinitions(ImmutableArray<StructureDimensionResult> allColumns, Dictionary<StructureDimensionKey, string> colKeyMap)
    {
        var columnDefinitions = new List<ColumnDefinition>(allColumns.Length);

        foreach (var col in allColumns)
        {
            var size = col.Definition.Size;

            columnDefinitions.Add(new ColumnDefinition
            {
                Key = colKeyMap[col.StructureKey],
                Unit = ToUnitString(size),
                Value = size.Value,
                Hidden = !col.IsVisible,
                DimensionType = col.Definition.DimensionType != ElementsTbl.DimensionType.Normal
                    ? MapDimensionType(col.Definition.DimensionType)
                    : null
            });
        }

        return columnDefinitions;
    }

    /// <summary>
    /// Auto is checked before star, and anything that is neither is reported as a pixel size.
    /// </summary>
    private static string ToUnitString(ElementsPri.GridLength size)
    {
        if (size.IsAuto)
        {
            return "auto";
        }

        if (size.IsStar)
        {
            return "star";
        }

        return "pixel";
    }

    /// <summary>
    /// Unlike ExportDataServiceWorkbook, this builds cell keys from each dimension's DataKey and
    /// sets neither a workbook Key nor Editable.
    /// </summary>
    private static Workbook ExportWorkbook(Dratanor.Data.Infrastructure.EmbeddedOverridableData data, ImmutableArray<StructureDimensionResult> allRows, ImmutableArray<StructureDimensionResult> allColumns)
    {
        var spreadsheetCells = ExportDenseCells(
            allColumns.Length,
            allRows.Length,
            (col, row) => new Dratanor.Data.Infrastructure.CellDataKey(allColumns[col].DataKey, allRows[row].DataKey),
            data.TryGetCell);

        return new Workbook
        {
            Sheets = new[]
            {
                new Spreadsheet
                {
                    Cells = spreadsheetCells
                }
            }
        };
    }

    /// <summary>
    /// Exports all cells as dense rows of values. Number formats and formulas are
    /// included only when at least one cell has a non-General format or a formula.
    /// </summary>
    private static DenseCells ExportDenseCells(
        int colCount, int rowCount,
        Func<int, int, Dratanor.Data.Infrastructure.CellDataKey> buildKey,
        Func<Dratanor.Data.Infrastructure.CellDataKey, Dratanor.Data.Infrastructure.ContentCell?> getCell)
    {
        // One parser instance is reused for every cell in the grid.
        var formatParser = new Dratanor.Data.Parsing.CompositeNumberFormatParser();

        var rowList = new List<IReadOnlyList<CellValue>>(rowCount);
        var numFmtRowList = new List<IReadOnlyList<string?>>(rowCount);
        var formulaRowList = new List<IReadOnlyList<string?>>(rowCount);

        var hasNonGeneralFormats = false;
        var hasFormulas = false;

        for (var r = 0; r < rowCount; r++)
        {
            var rowValues = new List<CellValue>(colCount);
            var rowNumFmts = new List<string?>(colCount);
            var rowFormulas = new List<string?>(colCount);

            for (var c = 0; c < colCount; c++)
            {
                // getCell may return null for an absent cell; ExportCellValue turns that into a
                // null value and ExportNumberFormat into "General".
                var contentCell = getCell(buildKey(c, r));

                rowValues.Add(ExportCellValue(contentCell));

                var numFmt = ExportNumberFormat(contentCell, formatParser);
                rowNumFmts.Add(numFmt);
                // Only a format string other than "General" turns on the per-cell number formats
                // for the whole grid.
                if (numFmt != "General")
                    hasNonGeneralFormats = true;

                var formula = contentCell?.Formula;
                rowFormulas.Add(formula);
                if (formula != null)
                    hasFormulas = true;
            }

            rowList.Add(rowValues);
            numFmtRowList.Add(rowNumFmts);
            formulaRowList.Add(rowFormulas);
        }

        // Values are stored row by row, and each row always has colCount entries. The format and
        // formula grids are dropped whole when no cell needs them, and FormulaMode is set only
        // together with Formulas.
        return new DenseCells
        {
            Values = rowList,
            NumberFormats = hasNonGeneralFormats ? numFmtRowList : null,
            FormulaMode = hasFormulas ? FormulaMode.Dense : null,
            Formulas = hasFormulas ? formulaRowList : null
        };
    }

    /// <summary>
    /// Only the first inline of the first block decides the format. A cell whose content is not a
    /// number, or that has a default format, reports "General".
    /// </summary>
    private static string ExportNumberFormat(
        Dratanor.Data.Infrastructure.ContentCell? cell,
        Dratanor.Data.Parsing.CompositeNumberFormatParser formatParser)
    {
        if (cell == null || cell.Content.IsEmpty)
        {
            return "General";
        }

        var blocks = cell.Content.Blocks;
        if (blocks.Length == 0 || blocks[0] is not Dratanor.Data.Infrastructure.Paragraph paragraph || paragraph.IsEmpty)
        {
            return "General";
        }

        if (paragraph.Inlines[0] is not Dratanor.Data.Infrastructure.NumberRun numberRun)
        {
            return "General";
        }

        var format = numberRun.Number.CompositeFormat;
        // Both the invariant default and the culture default count as General.
        if (format == null || format.Equals(Dratanor.Data.NumberFormatting.CompositeNumberFormat.DefaultInvariant) ||
            format.Equals(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Default))
        {
            return "General";
        }

        // Any exception from the parser gives "General", so one format that cannot be converted
        // does not stop the export.
        try
        {
            return formatParser.ToFormatString((Dratanor.Data.NumberFormatting.CompositeNumberFormat)format);
        }
        catch
        {
            return "General";
        }
    }

    /// <summary>
    /// The kind of value is decided by the first inline of the first paragraph: number, boolean or
    /// text. Any other kind of inline, or empty content, gives a null value.
    /// </summary>
    private static CellValue ExportCellValue(Dratanor.Data.Infrastructure.ContentCell? cell)
    {
        if (cell == null || cell.Content.IsEmpty)
        {
            return CellValue.Null();
        }

        var blocks = cell.Content.Blocks;
        if (blocks.Length == 0 || blocks[0] is not Dratanor.Data.Infrastructure.Paragraph paragraph || paragraph.IsEmpty)
        {
            return CellValue.Null();
        }

        var primaryInline = paragraph.Inlines[0];

        if (primaryInline is Dratanor.Data.Infrastructure.NumberRun numberRun)
        {
            return ExportNumber(numberRun);
        }

        if (primaryInline is Dratanor.Data.Infrastructure.BooleanRun booleanRun)
        {
            return CellValue.FromBool(booleanRun.State);
        }

        if (primaryInline is Dratanor.Data.Infrastructure.TextRun textRun)
        {
            // The common case of one paragraph with one text run returns that run's text without
            // building a new string.
            if (blocks.Length == 1)
            {
                if (paragraph.Inlines.Length == 1)
                {
                    return CellValue.FromString(textRun.Text);
                }
            }

            // Otherwise, text runs from every non-empty paragraph are joined with a newline
            // between blocks, and non-text inlines are skipped. Two paragraphs "a" and "b" give
            // "a\nb".
            var builder = new System.Text.StringBuilder();
            for (var blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
            {
                if (blocks[blockIndex] is not Dratanor.Data.Infrastructure.Paragraph blockParagraph || blockParagraph.IsEmpty)
                {
                    continue;
                }

                if (blockIndex > 0)
                {
                    builder.Append('\n');
                }

                foreach (var inline in blockParagraph.Inlines)
                {
                    if (inline is Dratanor.Data.Infrastructure.TextRun run)
                    {
                        builder.Append(run.Text);
                    }
                }
            }

            return CellValue.FromString(builder.ToString());
        }

        return CellValue.Null();
    }

    /// <summary>
    /// Whole numbers within the long range become Int64 values: 42.0 gives 42, while 2.5 and 1e20
    /// stay double. NaN fails the whole-number test, and infinities fail the range test, so both
    /// stay double.
    /// </summary>
    private static CellValue ExportNumber(Dratanor.Data.Infrastructure.NumberRun numberRun)
    {
        var value = numberRun.Number.Value;
        var isWholeNumber = value == Math.Truncate(value);
        var fitsInt64 = value >= long.MinValue && value <= long.MaxValue;
        if (isWholeNumber && fitsInt64)
        {
            return CellValue.FromInt64((long)value);
        }

        return CellValue.FromDouble(value);
    }

    /// <summary>
    /// Returns null when no flattened modifier is exportable, or when no first-level modifier
    /// produces a rule.
    /// </summary>
    private List<Rule>? ExportRules(
        Dratanor.Oak.Core.Modification.ModifierCollection modifiers,
        Structure.Snapshot structure,
        Dictionary<StructureDimensionKey, string> rowKeyMap,
        Dictionary<StructureDimensionKey, string> colKeyMap,
        Dictionary<TagKey, string> tagKeyMap,
        Dictionary<Dratanor.Data.Infrastructure.DataDimensionKey, string> rowDataKeyMap,
        Dictionary<Dratanor.Data.Infrastructure.DataDimensionKey, string> colDataKeyMap)
    {
        // Exportable modifiers from the flattened collection are indexed in flattened order, so a
        // rule can refer to another modifier by its position.
        var flattenedModifiers = modifiers.Flatten();

        var allModifiers = new List<IModifier>();
        foreach (var m in flattenedModifiers)
        {
            if (IsExportableModifier(m))
            {
                allModifiers.Add(m);
            }
        }

        if (allModifiers.Count == 0)
        {
            return null;
        }

        var modifierKeyToIndex = new Dictionary<ModifierKey, int>(allModifiers.Count);
        for (var i = 0; i < allModifiers.Count; i++)
        {
            // If two modifiers share a key, the later index overwrites the earlier one.
            modifierKeyToIndex[allModifiers[i].ModifierCore.Key] = i;
        }

        var ruleContext = new RuleExportContext
        {
            Structure = structure,
            RowKeyMap = rowKeyMap,
            ColKeyMap = colKeyMap,
            TagKeyMap = tagKeyMap,
            ModifierKeyToIndex = modifierKeyToIndex,
            RowDataKeyMap = rowDataKeyMap,
            ColDataKeyMap = colDataKeyMap
        };

        // First-level modifiers are not filtered by IsExportableModifier here; any for which
        // ExportSingleModifier returns null are dropped.
        var exportableFirstLevel = modifiers.GetFirstLevel();

        var rules = new List<Rule>();
        foreach (var modifier in exportableFirstLevel)
        {
            var rule = ExportSingleModifier(modifier, ruleContext);
            if (rule != null)
            {
                rules.Add(rule);
            }
        }

        return rules.Count > 0 ? rules : null;
    }
}
