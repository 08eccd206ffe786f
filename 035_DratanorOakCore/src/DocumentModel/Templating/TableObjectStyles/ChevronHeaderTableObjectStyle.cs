/*
 * Styles a table object with a chevron-shaped header row and a shaded header column. ApplyStyle
 * marks only the first data column and the first data row as auto-sized headers. It then appends a
 * "Style" modifier group with skewed chevrons on header-row cells, rectangles on header-column
 * cells, and text margins for both headers. CreateData builds matching sample data with labelled
 * header cells, and Instance is a shared stateless object.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles
{
    public sealed class ChevronHeaderTableObjectStyle : ITableObjectStyle
    {
        public static ChevronHeaderTableObjectStyle Instance { get; } = new ChevronHeaderTableObjectStyle();

        public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
        {
            // Reads data.Columns[0] and data.Rows[0], so the data needs at least one column and
            // one row. Columns and rows after the first are not listed in either structure.
            var columnStructure = new DimensionStructure(
                ImmutableList.Create(
                    new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Columns[0].Key, GridLength.Auto, DimensionType.Header)),
                Maybe<SortingDefinition>.Empty, Maybe<FilterDefinition>.Empty);

            var rowStructure = new DimensionStructure(
                ImmutableList.Create(
                    new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Rows[0].Key, GridLength.Auto, DimensionType.Header)),
                Maybe<SortingDefinition>.Empty, Maybe<FilterDefinition>.Empty);
            


            // The include and exclude filter pairs split the two header shapes. Chevrons need a
            // header row but not a header column, and rectangles need the reverse, so each cell
            // gets at most one shape and the corner cell gets none.
            var modifiers =
                ModifierGroup.Default.WithName(ModableValue.Create("Style", NameSettingMode.Manual)).WithActiveDomains(FilterDomain.Cells)
                .WithModifiers(
                    ChevronModifier.Default.WithActiveDomains(FilterDomain.Cells)
                        .Include(RowTypeFilter.Create(DimensionType.Header))
                        .Exclude(ColumnTypeFilter.Create(DimensionType.Header))
                        .WithSkew(ModableValue.Create(10.0, SettingMode.Manual))
                        .WithFillColor(ModableValue<IColorPointer>.Manual(ColorPointer.FromRgb(203, 213, 224)))
                        .WithMargin(ModableValue.Create(new Thickness(1), SettingMode.Manual)),
                    MarginModifier.Default.WithActiveDomains(FilterDomain.Text)
                        .Include(RowTypeFilter.Create(DimensionType.Header))
                        .WithMargin(ModableValue.Create(new Thickness(4, 15, 4, 15), SettingMode.Manual)),
                    ShapeModifier.Default.WithActiveDomains(FilterDomain.Cells)
                        .Include(ColumnTypeFilter.Create(DimensionType.Header))
                        .Exclude(RowTypeFilter.Create(DimensionType.Header))
                        .WithShapeType(ShapeType.Rectangle)
                        .WithMargin(ModableValue.Create(new Thickness(0, 1, 0, 1), SettingMode.Manual))
                        .WithFillColor(ModableValue<IColorPointer>.Manual(ColorPointer.FromRgb(237, 242, 247)))
                        .WithWidth(ModableValue<double, SizeSettingMode>.Create(SizeSettingMode.Auto)),
                    MarginModifier.Default.WithActiveDomains(FilterDomain.Text)
                        .Include(ColumnTypeFilter.Create(DimensionType.Header))
                        .WithMargin(ModableValue.Create(new Thickness(20, 4, 20, 4), SettingMode.Manual))
                        );

            // The whole structure is replaced by the two single-header dimensions, and the style
            // group is appended after any existing modifiers.
            tableObject = tableObject
                .WithStructure(new Structure(columnStructure, rowStructure))
                .WithModifiers(tableObject.Modifiers.Add( modifiers));

            return tableObject;
        }

        public IDataService CreateData(int columns, int rows)
        {
            var data = EmbeddedData.CreateEmpty(columns, rows);
            // This holds the first column's key and is used as the column of each cell below.
            // Starting at row 1 leaves the corner empty, so with 3 rows the column reads "Header
            // 1" and "Header 2".
            var headerRowKey = data.Columns[0].Key;

            for (var i = 1; i < data.Rows.Count; i++)
            {
                data = data.SetCell(
                    new CellDataKey(headerRowKey, data.Rows[i].Key),
                    new ContentCell(new TextRun(string.Format("Header {0}", i), TextStyle.Empty), InteriorStyle.Empty));
            }
            
            // Row 0 then gets "Header" in every column from index 1, again skipping the corner so
            // it stays blank. Each SetCell result is reassigned so the edits accumulate.
            var columnHeaderRow = data.Rows[0].Key;

            for (var i = 1; i < data.Columns.Count; i++)
            {
                data = data.SetCell(
                    new CellDataKey(data.Columns[i].Key, columnHeaderRow),
                    new ContentCell(new TextRun("Header", TextStyle.Empty), InteriorStyle.Empty));
            }
            
            return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), data);
        }
    }
}
