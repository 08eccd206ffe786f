/*
 * Supplies a status-style table template. CreateData fills a blank grid with placeholder text, and
 * ApplyStyle gives a table a new structure and a group of style modifiers. ApplyStyle marks the
 * data's first column and first row as header dimensions. It then adds one modifier group whose
 * filters target the header row, the header column and category columns separately. In the data
 * that CreateData builds, the first row holds "Header" labels and the first column holds "Category
 * n" labels. ApplyStyle needs data with at least one column and one row.
 */
namespace Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles;

using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Data.NumberFormatting;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Dynamic.Settings;
using FontWeights = System.Windows.FontWeights;
using FontStyles = System.Windows.FontStyles;

public sealed class StatusTableObjectStyle : ITableObjectStyle
{
    /// <summary>
    /// The class holds no fields, so one shared instance serves all callers.
    /// </summary>
    public static StatusTableObjectStyle Instance { get; } = new();

    public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
    {
        // Only the data's first column gets a definition, as a header sized to its content. A new
        // unique dimension key is made on every call, so styling the same table twice yields
        // different keys.
        var columns = new DimensionStructure(
            [
                new StructureDimensionDefinition(
                    StructureDimensionKey.CreateUnique(),
                    data.Columns[0].Key,
                    GridLength.Auto,
                    DimensionType.Header
                ),
            ],
            Maybe<SortingDefinition>.Empty,
            Maybe<FilterDefinition>.Empty
        );

        // The first data row is defined the same way as the first column: an auto-sized header
        // with a fresh key.
        var rows = new DimensionStructure(
           [
               new StructureDimensionDefinition(
                    StructureDimensionKey.CreateUnique(),
                    data.Rows[0].Key,
                    GridLength.Auto,
                    DimensionType.Header
                )
           ],
           Maybe<SortingDefinition>.Empty,
           Maybe<FilterDefinition>.Empty
        );

        // Bold text in a dark colour, used only by the underline modifier. The colour is a linked
        // setting, while the weight and style are a manual one.
        var headerFontColor = FontSettingsContainer.Create()
            .WithFontColor(ColorPointer.FromRgb(45, 55, 72).ToLinkedSetting())
            .WithFontStyle(new ImmutableFontStyle(FontWeights.Bold, FontStyles.Normal, false, false).ToManualSetting());

        // Each modifier picks its cells through Include and Exclude filters. Header-row cells
        // outside the header column get the underline, and header-column cells outside the header
        // row get a filled rectangle. Category columns get bold, left-aligned text. Header-row
        // text gets a margin of 4 on all sides, and header-column text gets 20 horizontally and 4
        // vertically. The corner cell matches both margin modifiers.
        var group = ModifierGroup.Default
            .WithName("Style")
            .WithActiveDomains(FilterDomain.Cells)
            .WithModifiers([
                HeaderUnderlinedModifier.Default.WithActiveDomains(FilterDomain.Cells)
                                    .Include(RowTypeFilter.Create(DimensionType.Header))
                                    .Exclude(ColumnTypeFilter.Create(DimensionType.Header))
                                    .WithLineColor(ColorPointer.FromRgb(160, 174, 192).ToManualSetting())
                                    .WithLineWidth(100)
                                    .WithLineThickness(2)
                                    .WithFontSettingsContainer(headerFontColor),
                AlignmentModifier.Default
                    .WithActiveDomains(FilterDomain.Text)
                    .WithVerticalAlignment(VerticalAlignment.Center)
                    .Include(RowTypeFilter.Create(DimensionType.Header)),
                ParagraphStyleModifier.Default
                    .WithActiveDomains(FilterDomain.Text)
                    .WithAlignment(HorizontalAlignment.Left)
                    .Include(RowTypeFilter.Create(DimensionType.Header)),
                MarginModifier.Default
                    .WithActiveDomains(FilterDomain.Text)
                    .WithMargin(new Thickness(4))
                    .Include(RowTypeFilter.Create(DimensionType.Header)),
                ShapeModifier
                    .Default
                    .WithActiveDomains(FilterDomain.Cells)
                    .WithShapeType(ShapeType.Rectangle)
                    .Include(ColumnTypeFilter.Create(DimensionType.Header))
                    .Exclude(RowTypeFilter.Create(DimensionType.Header))
                    .WithMargin(new Thickness(
                        Left: 0,
                        Top: 1,
                        Right: 0,
                        Bottom: 1))
                    .WithFillColor(ColorPointer.FromRgb(237, 242, 247).ToManualSetting())
                    .WithWidth(ModableValue<double, SizeSettingMode>.Create(SizeSettingMode.Dynamic)),
                MarginModifier.Default
                    .WithActiveDomains(FilterDomain.Text)
                    .WithMargin(new Thickness(20, 4, 20, 4))
                    .Include(ColumnTypeFilter.Create(DimensionType.Header)),
                CharacterStyleModifier.Default
                    .WithActiveDomains(FilterDomain.Text)
                    .WithColor(ColorPointer.FromRgb(45, 55, 72))
                    .WithStyle(ImmutableFontStyle.Bold)
                    .Exclude(RowTypeFilter.Create(DimensionType.Header))
                    .Include(ColumnTypeFilter.Create(DimensionType.Category)),
                ParagraphStyleModifier.Default
                    .WithActiveDomains(FilterDomain.Text)
                    .WithAlignment(HorizontalAlignment.Left)
                    .Include(ColumnTypeFilter.Create(DimensionType.Category))
            ]);

        // The structure replaces whatever the table had. The group is added to the existing
        // modifiers rather than replacing them, so applying the style twice adds a second group.
        tableObject = tableObject
            .WithStructure(new Structure(columns, rows))
            .WithModifiers(tableObject.Modifiers.Add(group));

        return tableObject;
    }

    /// <summary>
    /// Starts from an empty grid of the requested size and leaves the corner cell (0,0) blank.
    /// </summary>
    public IDataService CreateData(int columns, int rows)
    {
        var data = EmbeddedData.CreateEmpty(columns, rows);

        var columnKey = data.Columns[0].Key;

        // Starting at 1 skips the corner. With rows = 4, rows 1 to 3 of the first column get
        // "Category 1" to "Category 3". SetCell's result is reassigned on each pass, so every cell
        // is kept.
        for (int i = 1; i < data.Rows.Count; i++)
        {
            data = data.SetCell(new CellDataKey(columnKey, data.Rows[i].Key), new ContentCell(new TextRun($"Category {i}", TextStyle.Empty), InteriorStyle.Empty));

        }

        var rowKey = data.Rows[0].Key;

        // Every column after the first gets the same "Header" text in the first row.
        for (int i = 1; i < data.Columns.Count; i++)
        {
            data = data.SetCell(new CellDataKey(data.Columns[i].Key, rowKey), new ContentCell(new TextRun("Header", TextStyle.Empty), InteriorStyle.Empty));
        }

        // Wraps the filled data in a service under a newly generated key.
        return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), data);
    }
}
