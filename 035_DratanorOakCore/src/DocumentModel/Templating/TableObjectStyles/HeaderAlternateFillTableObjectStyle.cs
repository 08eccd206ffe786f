/*
 * Styles a table object with a single header row. ApplyStyle first sets a structure that marks
 * only data row 0 as an auto-sized header. It then appends a modifier group whose filters target
 * that header row for underline, bold font, bottom and centre alignment and margin, and give every
 * other row alternating fills. Unlike the chevron style, no footer is tagged and the fill
 * alternates by rows rather than columns. CreateData produces a blank grid whose first row holds
 * "Header" text, the same row that ApplyStyle marks as header.
 */
namespace Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles
{
    using System.Collections.Immutable;
    using Dratanor.Data;
    using Dratanor.Data.DataServices;
    using Dratanor.Data.Infrastructure;
    using Dratanor.Elements.Primitives;
    using Dratanor.Foundation;
    using global::Grunt.Chromatics;
    using Library.Serializable.Typography;
    using Core.Filtering;
    using Core.Filtering.Filters;
    using Core.Modification;
    using Core.Modification.Modifiers;
    using Core.Modification.Modifiers.Settings;
    using Core.Tables;
    using Core.Theming;
    using Dynamic.Settings;
    using Dratanor.Dynamic.Settings;


    /// <summary>
    /// Provides a quick way to generate the default table.
    /// </summary>
    public sealed class HeaderAlternateFillTableObjectStyle :
        ITableObjectStyle
    {
        /// <summary>
        /// Gets the singular <see cref="HeaderAlternateFillTableObjectStyle"/> style instance.
        /// </summary>
        public static HeaderAlternateFillTableObjectStyle Instance { get; } = new HeaderAlternateFillTableObjectStyle();

        /// <inheritdoc />
        public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
        {
            // Columns get no definitions, sorting or filtering, so only rows carry types in this
            // structure.
            var columnStructure = new DimensionStructure(
                ImmutableList<StructureDimensionDefinition>.Empty,
                Maybe<SortingDefinition>.Empty,
                Maybe<FilterDefinition>.Empty);

            // Only data row 0 gets a definition, typed Header with auto sizing; the remaining rows
            // get none. Reading data.Rows[0] needs at least one row in the data passed in.
            var rowStructure = new DimensionStructure(new[]
                {
                    new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Rows[0].Key, GridLength.Auto, DimensionType.Header),
                }.ToImmutableList(),
                Maybe<SortingDefinition>.Empty,
                Maybe<FilterDefinition>.Empty);

            // Set basic structure on the plain table.
            tableObject = tableObject.WithStructure(new Structure(columnStructure, rowStructure));

            // Apply this mappings to the components of the table.
            var fontStyles = FontSettingsContainer.Create()
                        .WithFontColor(ModableValue<IColorPointer, LinkedColorMode>.Create(ColorPointer.FromRgb(45, 55, 72), LinkedColorMode.Auto))
                        .WithFontStyle(ModableValue.Manual(new ImmutableFontStyle(System.Windows.FontWeights.Bold, System.Windows.FontStyles.Normal, false, false)));

            // Header-row cells, excluding header columns, get an underline with a manual line
            // width of 100 and thickness 2, plus the bold font settings whose colour uses Auto
            // linked mode rather than Manual. Header text is bottom-aligned, centred and given a
            // uniform margin of 4. All cells outside header rows get fills alternating by rows
            // between the two colours.
            var modifierGroupWrapper = ModifierGroup.Default
                .WithName(ModableValue.Create("Style", NameSettingMode.Manual))
                .WithActiveDomains(FilterDomain.Cells)
                .WithModifiers(
                    HeaderUnderlinedModifier.Default
                        .WithActiveDomains(FilterDomain.Cells)
                        .Include(RowTypeFilter.Create(DimensionType.Header))
                        .Exclude(ColumnTypeFilter.Create(DimensionType.Header))
                        .WithLineColor(ModableValue.Manual((IColorPointer)ColorPointer.FromRgb(160, 174, 192)))
                        .WithLineWidth(ModableValue.Manual(100d))
                        .WithLineThickness(ModableValue.Create(2d, SettingMode.Manual))
                        .WithFontSettingsContainer(fontStyles),
                    AlignmentModifier.Default
                        .WithActiveDomains(FilterDomain.Text)
                        .WithVerticalAlignment(ModableValue.Create(VerticalAlignment.Bottom, SettingMode.Manual))
                        .Include(RowTypeFilter.Create(DimensionType.Header)),
                    ParagraphStyleModifier.Default
                        .WithActiveDomains(FilterDomain.Text)
                        .Include(RowTypeFilter.Create(DimensionType.Header))
                        .WithAlignment(ModableValue.Create(HorizontalAlignment.Center, SettingMode.Manual)),
                    MarginModifier.Default
                        .WithActiveDomains(FilterDomain.Text)
                        .Include(RowTypeFilter.Create(DimensionType.Header))
                        .WithMargin(ModableValue.Create(new Thickness(4d), SettingMode.Manual)),
                    FillAlternatingModifier.Default
                        .WithActiveDomains(FilterDomain.Cells)
                        .Exclude(RowTypeFilter.Create(DimensionType.Header))
                        .WithMode(AlternationMode.Rows)
                        .WithPrimaryColor(ColorPointer.FromRgb(247, 250, 252))
                        .WithSecondaryColor(ColorPointer.FromColor(Colors.White))
                );

            // The group is appended after any existing modifiers, and the structure set earlier is
            // left as it is.
            tableObject = tableObject.WithModifiers(tableObject.Modifiers.Add(modifierGroupWrapper));

            return tableObject;
        }

        /// <inheritdoc />
        public IDataService CreateData(int columns, int rows)
        {
            // Generate the default embedded data.
            var embeddedData = EmbeddedData.CreateEmpty(columns, rows);
            // Key of the first row, the same row ApplyStyle types as header; Rows[0] needs at
            // least one row.
            var key = embeddedData.Rows[0].Key;

            // Writes a "Header" text run into that row for every column, reassigning the data
            // after each SetCell so the changes build on one another.
            for (var columnIndex = 0; columnIndex < embeddedData.Columns.Count; columnIndex++)
                embeddedData = embeddedData.SetCell(new CellDataKey(embeddedData.Columns[columnIndex].Key, key), new ContentCell(new TextRun("Header", TextStyle.Empty), InteriorStyle.Empty));

            // The resulting grid is wrapped in an embedded data service with a newly created key.
            return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), embeddedData);
        }
    }
}
