/*
 * Turns a table object into a header, content and footer layout. CreateRowStructure walks the data
 * rows, tags the first as header and the last as footer, and gives every row between them the
 * content type. ApplyStyle appends one modifier group whose filters pick cells and text by those
 * row types, then installs that row structure alongside an empty column structure. CreateData
 * separately builds a blank grid whose first row holds "Header" text, and the shared Instance
 * serves as the single style object.
 */
namespace Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles
{
    using Library.Serializable.Typography;
    using System.Collections.Immutable;
    using Dratanor.Data;
    using Dratanor.Data.DataServices;
    using Dratanor.Data.Infrastructure;
    using Dratanor.Elements;
    using Dratanor.Elements.Primitives;
    using Dratanor.Foundation;
    using Dratanor.Foundation.Coding;
    using Dratanor.Library.Serializable.References;
    using Core.Filtering;
    using Core.Filtering.Filters;
    using Core.Modification;
    using Core.Modification.Modifiers;
    using Core.Modification.Modifiers.Settings;
    using Core.Tables;
    using Core.Theming;
    using Dynamic.Settings;
    using Dratanor.Dynamic.Settings;
    using global::Grunt.Chromatics;


    /// <summary>
    /// Represents a <see cref="Core.DocumentModel.TableObject"/> that has all their modifiers assigned to it.
    /// </summary>
    public sealed class ChevronHeaderWithFooterTableObjectStyle :
        ITableObjectStyle
    {
        /// <summary>
        /// Gets the singular <see cref="ChevronHeaderWithFooterTableObjectStyle"/> style instance.
        /// </summary>
        public static ChevronHeaderWithFooterTableObjectStyle Instance { get; } = new ChevronHeaderWithFooterTableObjectStyle();

        /// <summary>
        /// Creates the row structure with a header row, content rows and a footer row.
        /// </summary>
        private static DimensionStructure CreateRowStructure(IReadableData data)
        {
            // A builder collects one definition per data row, so the list is frozen only once with
            // ToImmutable at the end.
            var rows = ImmutableList.CreateBuilder<StructureDimensionDefinition>();

            // Definitions follow the order of data.Rows, and zero rows yields an empty structure;
            // with four rows the result is Header, Content, Content, Footer.
            for (var rowIndex = 0; rowIndex < data.Rows.Count; rowIndex++)
            {
                // Defaults for middle rows are the content type with star sizing; only the first
                // and last rows are switched to auto sizing below.
                var dimensionType = DimensionType.Content;
                var length = GridLength.Star;

                // The first row is the header and the last row the footer, both sized automatically.
                if (rowIndex == 0)
                {
                    // With a single row, index 0 is also the last index; this branch is tested
                    // first, so that row becomes the header and no footer is produced.
                    dimensionType = DimensionType.Header;
                    length = GridLength.Auto;
                }
                else if (rowIndex == data.Rows.Count - 1)
                {
                    dimensionType = DimensionType.Footer;
                    length = GridLength.Auto;
                }

                // Each definition gets a freshly created structure key and is tied to its data row
                // through that row's key.
                rows.Add(new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Rows[rowIndex].Key, length, dimensionType));
            }

            // The row structure carries no sorting and no filtering definition.
            return new DimensionStructure(rows.ToImmutable(), Maybe<SortingDefinition>.Empty, Maybe<FilterDefinition>.Empty);
        }

        /// <inheritdoc />
        public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
        {
            // The structure is built from the same data passed in, so the header and footer types
            // line up with the rows that the row-type filters below select.
            var rowStructure = CreateRowStructure(data);
            // Every modifier selects by row type. Header-row cells, excluding header columns, get
            // the chevron fill with skew 10, a flat first chevron and a margin of 1, and header
            // text gets a 4/15 margin. Footer text is bold and coloured, while footer cells get a
            // 0.8 border and their text a 4/10 margin. All non-header cells, footer included, get
            // fills alternating by column.
            var style =
                ModifierGroup.Default.WithName(
                        ModableValue.Create("Style", NameSettingMode.Manual))
                    .WithActiveDomains(FilterDomain.Cells)
                    .WithModifiers(
                        ChevronModifier.Default.WithActiveDomains(FilterDomain.Cells)
                            .Include(RowTypeFilter.Create(DimensionType.Header))
                            .Exclude(ColumnTypeFilter.Create(DimensionType.Header))
                            .WithFillColor(ModableValue.Manual((IColorPointer)ColorPointer.FromRgb(203, 213, 224)))
                            .WithSkew(ModableValue.Create(10d, SettingMode.Manual))
                            .WithFirstFlat(true)
                            .WithMargin(ModableValue.Create(new Thickness(1), SettingMode.Manual)),
                        MarginModifier.Default
                            .WithActiveDomains(FilterDomain.Text)
                            .Include(RowTypeFilter.Create(DimensionType.Header))
                            .WithMargin(ModableValue.Create(new Thickness(4d, 15d, 4d, 15d), SettingMode.Manual)),
                        CharacterStyleModifier.Default
                            .WithActiveDomains(FilterDomain.Text)
                            .Include(RowTypeFilter.Create(DimensionType.Footer))
                            .WithColor(ModableValue.Manual((IColorPointer)ColorPointer.FromRgb(45, 55, 72)))
                            .WithStyle(ModableValue.Manual(ImmutableFontStyle.Bold)),
                        BorderModifier.Default
                            .WithActiveDomains(FilterDomain.Cells)
                            .Include(RowTypeFilter.Create(DimensionType.Footer))
                            .WithThickness(.8d)
                            .WithLine(Key.FromInt32(0))
                            .WithColor(ColorPointer.FromRgb(203, 213, 224))
                            .WithBorderSwitch(new BorderSwitch(true, false, true, false, false, true)),
                        MarginModifier.Default
                            .WithActiveDomains(FilterDomain.Text)
                            .Include(RowTypeFilter.Create(DimensionType.Footer))
                            .WithMargin(ModableValue.Create(new Thickness(4d, 10d, 4d, 10d), SettingMode.Manual)),
                        FillAlternatingModifier.Default
                            .WithActiveDomains(FilterDomain.Cells)
                            .Exclude(RowTypeFilter.Create(DimensionType.Header))
                            .WithMode(AlternationMode.Cols)
                            .WithPrimaryColor(ColorPointer.FromRgb(255, 255, 255))
                            .WithSecondaryColor(ColorPointer.FromRgb(247, 250, 252))
                    );

            // The group is added after any modifiers the table already has. The structure is
            // replaced by an empty column structure plus the row structure built above.
            tableObject = tableObject.WithModifiers(tableObject.Modifiers.Add(style))
                .WithStructure(new Structure(DimensionStructure.Empty, rowStructure));

            return tableObject;
        }


        /// <inheritdoc />
        public IDataService CreateData(int columns, int rows)
        {
            // Generate the default embedded data.
            var embeddedData = EmbeddedData.CreateEmpty(columns, rows);
            // Key of the first row; Rows[0] needs at least one row to exist. Only this row
            // receives text, so the last row, which ApplyStyle later tags as footer, starts empty.
            var key = embeddedData.Rows[0].Key;

            // Each column's cell in the first row gets a "Header" text run with empty text and
            // interior styles. SetCell's result is reassigned on every pass, so the next iteration
            // builds on it.
            for (var columnIndex = 0; columnIndex < embeddedData.Columns.Count; columnIndex++)
                embeddedData = embeddedData.SetCell(new CellDataKey(embeddedData.Columns[columnIndex].Key, key), new ContentCell(new TextRun("Header", TextStyle.Empty), InteriorStyle.Empty));

            // The filled data is wrapped in an embedded data service under a newly created key.
            return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), embeddedData);
        }
    }
}
