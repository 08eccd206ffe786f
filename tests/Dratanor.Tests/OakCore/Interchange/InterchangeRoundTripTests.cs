/*
 * Exports a three-row sales table with ContentModelExporter, serializes it as interchange JSON,
 * parses it back and converts it with ContentModelImporter. It then checks that the cells, the
 * header row and a row fill rule survive. A second test edits the parsed rule to name an unknown
 * theme colour and expects the importer to refuse it, then accepts a known one. Importer wires the
 * page-object upgrader, the grid preference applicator and the runtime configuration. SalesTable
 * returns both the table and the structure snapshot the exporter takes.
 */
using System.Collections.Immutable;
using System.Text.Json;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Interchange;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Upgrades;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Grunt.Interchange.V1.ContentModel.Serialization;
using Xunit;
using Color = Grunt.Chromatics.Color;
using Table = Grunt.Interchange.V1.ContentModel.Definitions.Table;

namespace Dratanor.Tests.OakCore.Interchange;

/// <summary>
/// A table exported by <see cref="ContentModelExporter"/>, written as interchange JSON and read
/// back through <see cref="ContentModelImporter"/> (as the load-from-interchange command does).
/// </summary>
public sealed class InterchangeRoundTripTests
{
    /// <summary>
    /// Compared after import, so the fill must come back as a pointer to exactly this colour.
    /// </summary>
    private static readonly Color s_red = Color.FromRgb(255, 0, 0);

    private sealed class NoGridPreferences : IVisualGridPreferenceContainer
    {
        public double? VisualGridFontSize => null;
    }

    private static ContentModelImporter Importer() => new(
        new PageObjectUpgrader(new TableObjectUpgrading(), new ChartObjectUpgrading(), new GanttObjectUpgrading(), new ChartLegendObjectUpgrading(),
            new AgendaChapterObjectUpgrading(), new AgendaTableOfContentObjectUpgrading()),
        new VisualGridPreferencesApplicator(new NoGridPreferences()),
        new RuntimeConfiguration(new IntegrationTestKeyValueStore()));

    private static ContentCell Cell(string text) => new(Text.FromString(text));

    /// <summary>
    /// Number cells wrap the value in a NumberRun; after the round trip their plain text reads 12
    /// and 7.
    /// </summary>
    private static ContentCell Cell(double value) => new(Text.FromInline(new NumberRun(new Number(value))));

    // Region/Sales with a header row, and the South row filled red by a rule on that row.
    private static (TableObject Table, Structure.Snapshot Snapshot) SalesTable()
    {
        // Two columns by three rows, filled row by row from the cells array, which is indexed
        // [row][column].
        var data = EmbeddedData.CreateEmpty(2, 3);
        ContentCell[][] cells = [[Cell("Region"), Cell("Sales")], [Cell("North"), Cell(12)], [Cell("South"), Cell(7)]];
        for (var r = 0; r < 3; r++)
            for (var c = 0; c < 2; c++)
                data = data.SetCell(new CellDataKey(data.Columns[c].Key, data.Rows[r].Key), cells[r][c]);

        // Structure keys are derived deterministically from the row keys. rowKeys therefore
        // matches the keys GenerateDerived assigns, and the key the first test recomputes from the
        // imported rows.
        var rowKeys = data.Rows.Select(x => Structure.GenerateDeterministicStructureKey(x.Key)).ToArray();
        // The first row, Region/Sales, becomes a header; the other rows stay content.
        var rows = Structure.Default.RowStructure.GenerateDerived(data.Rows, Structure.GenerateDeterministicStructureKey)
            .ChangeDimensionTypes([rowKeys[0]], DimensionType.Header);
        var columns = Structure.Default.ColumnStructure.GenerateDerived(data.Columns, Structure.GenerateDeterministicStructureKey);
        var structure = new Structure(columns, rows, Structure.CurrentVersion);

        // The rule's rows filter names rowKeys[2], which is the South row.
        var fill = FillModifier.Default.WithColor(ColorPointer.FromColor(s_red)).WithModifierCore(
            ModifierCore.Create(ModifierKey.CreateUnique(), FilterDomain.Cells, [RowsFilter.Create(FilterKey.CreateUnique(), [rowKeys[2]])], []));

        var table = TableObject.Create(PageObjectKey.CreateUnique(), LocalizationInfo.Invariant)
            .WithData(new EmbeddedOverridableData(data))
            .WithStructure(structure)
            .WithModifiers(fill);
        // The snapshot is built from the same data and structure the table holds, because the
        // exporter takes both.
        return (table, structure.ToSnapshot(new PipelineData(data), TableObjectKind.VisualGrid, LocalizationInfo.Invariant));
    }

    /// <summary>
    /// Wraps the table as the only component of a canvas, which is what ReadTable expects.
    /// </summary>
    private static string Json(Table table) =>
        JsonSerializer.Serialize(new global::Grunt.Interchange.V1.ContentModel.Definitions.Canvas { Components = [table] }, JsonConfig.CanvasTypeInfo);

    /// <summary>
    /// Assert.Single fails if the canvas holds anything besides the one table.
    /// </summary>
    private static Table ReadTable(string json) =>
        Assert.IsType<Table>(Assert.Single(JsonSerializer.Deserialize(json, JsonConfig.CanvasTypeInfo)!.Components!));

    [Fact]
    public void A_table_exported_to_interchange_json_is_imported_back_with_its_cells_header_row_and_rule()
    {
        var (table, snapshot) = SalesTable();

        // Export, write JSON, parse and import: the same path a document takes when it is written
        // out and loaded back.
        var imported = Importer().ConvertTable(ReadTable(Json(new ContentModelExporter().ExportTable(table, snapshot))));

        var data = imported.Data;
        Assert.Equal(3, data.Rows.Length);
        Assert.Equal(2, data.Columns.Length);
        string TextAt(int column, int row) => data.TryGetCell(new CellDataKey(data.Columns[column].Key, data.Rows[row].Key))!.Content.ToPlainText();
        Assert.Equal(["Region", "North", "South"], Enumerable.Range(0, 3).Select(r => TextAt(0, r)));
        Assert.Equal(["Sales", "12", "7"], Enumerable.Range(0, 3).Select(r => TextAt(1, r)));

        var importedStructure = Assert.IsType<Structure>(imported.Structure);
        var importedSnapshot = importedStructure.ToSnapshot(new PipelineData(data), TableObjectKind.VisualGrid, LocalizationInfo.Invariant);
        // Only the first row keeps the header type after import.
        Assert.Equal([DimensionType.Header, DimensionType.Content, DimensionType.Content], importedSnapshot.Rows.Select(x => x.DimensionType));

        var fill = Assert.IsType<FillModifier>(Assert.Single(imported.Modifiers.GetFirstLevel()));
        Assert.Equal(ColorPointer.FromColor(s_red), fill.Color);
        Assert.Equal(FilterDomain.Cells, fill.ModifierCore.ActiveDomains);
        var rows = Assert.IsType<RowsFilter>(Assert.Single(fill.ModifierCore.Include));
        // The filter still points at the third row because its structure key is recomputed from
        // the imported row key, in the same way as on export.
        Assert.Equal([Structure.GenerateDeterministicStructureKey(data.Rows[2].Key)], rows.DimensionKeys);
    }

    [Fact]
    public void A_rule_naming_a_theme_colour_the_format_does_not_know_is_refused()
    {
        var (table, snapshot) = SalesTable();
        var broken = ReadTable(Json(new ContentModelExporter().ExportTable(table, snapshot)));
        // The colour is changed on the parsed definition, so it never passes through the exporter.
        // accent9 is a theme colour name the importer does not know.
        Assert.IsType<FillRule>(Assert.Single(broken.Rules!)).Color = new global::Grunt.Interchange.V1.ContentModel.Definitions.ThemeColor { Base = "accent9" };

        // The importer throws ArgumentException, and its message names the offending colour.
        var error = Assert.Throws<ArgumentException>(() => Importer().ConvertTable(broken));
        Assert.Contains("accent9", error.Message);
        // The same document with a known theme colour is read.
        Assert.IsType<FillRule>(Assert.Single(broken.Rules!)).Color = new global::Grunt.Interchange.V1.ContentModel.Definitions.ThemeColor { Base = "accent2" };
        // Converting the same object again after changing only the colour shows that the refusal
        // came from the colour alone.
        Assert.Single(Importer().ConvertTable(broken).Modifiers.GetFirstLevel());
    }
}
