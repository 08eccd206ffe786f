/*
 * Turns a table object into a boxed-header layout: the first data row becomes an auto-sized
 * header, the last an auto-sized footer, and the rows between share the remaining space.
 * ApplyStyle builds that row structure from the supplied data and appends one "Style" modifier
 * group. The group draws rectangles behind header cells, pads header and footer text, styles and
 * borders the footer, and fills non-header cells in alternating column colours. CreateData
 * supplies matching sample data whose first row reads "Header", and a shared stateless Instance
 * serves all callers.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles
{
    public sealed class BoxHeaderWithAlternatingColumnsTableObjectStyle : ITableObjectStyle
    {
        /// <summary>
        /// The style holds no fields, so one shared instance can be reused for every table.
        /// </summary>
        public static BoxHeaderWithAlternatingColumnsTableObjectStyle Instance { get; } = new BoxHeaderWithAlternatingColumnsTableObjectStyle();

        public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
        {
            var rowStructure = CreateRowStructure(data);

            // Each modifier targets cells or text through its active domain and picks rows by
            // header or footer type filters. Header rectangles take auto width and a 1-unit
            // margin. The alternating fill changes colour per column on every row except the
            // header.
            var modifiers = ModifierGroup.Default
                .WithName(ModableValue.Create("Style", NameSettingMode.Manual))
                .WithActiveDomains(FilterDomain.Cells)
                .WithModifiers(
                    ShapeModifier.Default.WithActiveDomains(FilterDomain.Cells)
                        .Include(RowTypeFilter.Create(DimensionType.Header))
                        .Exclude(ColumnTypeFilter.Create(DimensionType.Header))
                        .WithShapeType(ShapeType.Rectangle)
                        .WithFillColor(ModableValue<IColorPointer>.Manual(ColorPointer.FromRgb(203, 213, 224)))
                        .WithWidth(ModableValue<double, SizeSettingMode>.Create(SizeSettingMode.Auto))
                        .WithMargin(ModableValue.Create(new Thickness(1), SettingMode.Manual)),
                    MarginModifier.Default.WithActiveDomains(FilterDomain.Text)
                        .Include(RowTypeFilter.Create(DimensionType.Header))
                        .WithMargin(ModableValue.Create(new Thickness(4, 15, 4, 15), SettingMode.Manual)),
                    CharacterStyleModifier.Default.WithActiveDomains(FilterDomain.Text)
                        .Include(RowTypeFilter.Create(DimensionType.Footer))
                        .WithColor(ModableValue<IColorPointer>.Manual(ColorPointer.FromRgb(45, 55, 72)))
                        .WithStyle(ModableValue<ImmutableFontStyle>.Manual(ImmutableFontStyle.Bold)),
                    BorderModifier.Default.WithActiveDomains(FilterDomain.Cells)
                        .Include(RowTypeFilter.Create(DimensionType.Footer))
                        .WithThickness(0.8)
                        .WithLine(Key.FromInt32(0))
                        .WithColor(ColorPointer.FromArgb(255, 203, 213, 224))
                        .WithBorderSwitch(new BorderSwitch(true, false, true, false, false, true)),
                    MarginModifier.Default.WithActiveDomains(FilterDomain.Text)
                        .Include(RowTypeFilter.Create(DimensionType.Footer))
                        .WithMargin(ModableValue.Create(new Thickness(4, 10, 4, 10), SettingMode.Manual)),
                    FillAlternatingModifier.Default.WithActiveDomains(FilterDomain.Cells)
                        .Exclude(RowTypeFilter.Create(DimensionType.Header))
                        .WithMode(AlternationMode.Cols)
                        .WithPrimaryColor(ColorPointer.FromRgb(255, 255, 255))
                        .WithSecondaryColor(ColorPointer.FromRgb(247, 250, 252))
                    );

            // Existing modifiers are kept and the style group is added after them. The whole
            // structure is replaced with an empty column structure and the new row structure.
            tableObject = tableObject.WithModifiers(tableObject.Modifiers.Add(modifiers))
                .WithStructure(new Structure(DimensionStructure.Empty, rowStructure));
            
            return tableObject;
        }

        public IDataService CreateData(int columns, int rows)
        {
            var data = EmbeddedData.CreateEmpty(columns, rows);
            // Reads data.Rows[0], so the data needs at least one row. Every column of that row
            // gets a "Header" cell, and each SetCell result is reassigned so the edits accumulate.
            var headerRowKey = data.Rows[0].Key;

            for (var i = 0; i < data.Columns.Count; i++)
            {
                data = data.SetCell(
                    new CellDataKey(data.Columns[i].Key, headerRowKey),
                    new ContentCell(new TextRun("Header", TextStyle.Empty), InteriorStyle.Empty));
            }

            return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), data);
        }

        /// <summary>
        /// Example with 4 rows: header (Auto), content (Star), content (Star), footer (Auto). One
        /// row yields only a header because the else-if never runs. Two rows give a header and a
        /// footer with no content, and zero rows give an empty structure.
        /// </summary>
        private static DimensionStructure CreateRowStructure(IReadableData data)
        {
            var dimensions = ImmutableList.CreateBuilder<StructureDimensionDefinition>();

            for (var i = 0; i < data.Rows.Count; i++)
            {
                var type = DimensionType.Content;
                var size = GridLength.Star;

                // Set Header type on first row
                if (i == 0)
                {
                    type = DimensionType.Header;
                    size = GridLength.Auto;
                }

                else if (i == data.Rows.Count - 1)
                {
                    type = DimensionType.Footer;
                    size = GridLength.Auto;
                }

                // Each entry gets a fresh unique structure key and is tied to its data row by that
                // row's key.
                dimensions.Add(new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Rows[i].Key,
                    size, type));
            }

            return new DimensionStructure(dimensions.ToImmutable(), Maybe<SortingDefinition>.Empty,
                Maybe<FilterDefinition>.Empty);
        }
    }
}
