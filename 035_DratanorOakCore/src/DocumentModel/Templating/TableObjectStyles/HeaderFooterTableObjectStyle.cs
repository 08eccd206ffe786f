/*
 * Lays a table out with a header row, a footer row and a header column, and builds sample data
 * that fits that layout. ApplyStyle reads the row and column keys of existing data to set the
 * table's structure. It then appends one modifier group whose filters pick cells by the types that
 * structure assigned. CreateData puts placeholder text into a blank grid in the same cells those
 * types select.
 */
using System;
using System.Collections.Immutable;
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
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles
{
	public sealed class HeaderFooterTableObjectStyle : ITableObjectStyle
	{
		/// <summary>
		/// Shared instance; the class has no instance fields, so one object serves every call.
		/// </summary>
		public static HeaderFooterTableObjectStyle Instance { get; } = new HeaderFooterTableObjectStyle();

		public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
		{
			// Only the first data column gets a structure entry, as an auto-sized header column,
			// so data needs at least one column.
			DimensionStructure Columns = new DimensionStructure(
				ImmutableList.Create(new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Columns[0].Key, GridLength.Auto, DimensionType.Header)),
				Maybe<SortingDefinition>.Empty,
				Maybe<FilterDefinition>.Empty);

			ImmutableList<StructureDimensionDefinition>.Builder rows = ImmutableList.CreateBuilder<StructureDimensionDefinition>();
			// Each data row gets one entry in data order, with a fresh structure key. Four rows
			// come out Header, Content, Content, Footer. One row is only a header, because the
			// first test wins. Two rows give a header and a footer with no content row between
			// them.
			for (int i = 0; i < data.Rows.Count; i++)
			{
				DimensionType type = DimensionType.Content;
				GridLength length = GridLength.Star;

				if (i == 0)
				{
					type = DimensionType.Header;
					length = GridLength.Auto;
				}
				else if (i == data.Rows.Count - 1)
				{
					type = DimensionType.Footer;
					length = GridLength.Auto;
				}

				rows.Add(new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Rows[i].Key, length, type));
			}

			DimensionStructure Rows = new DimensionStructure(rows.ToImmutable(), Maybe<SortingDefinition>.Empty, Maybe<FilterDefinition>.Empty);

			// Each With result is assigned back to tableObject, so the modifier group below lands
			// on the table that already has this structure.
			tableObject = tableObject.WithStructure(new Structure(Columns, Rows));

			var fontSettings = FontSettingsContainer.Create()
				.WithFontColor(ModableValue<IColorPointer, LinkedColorMode>.Create(ColorPointer.FromRgb(45, 55, 72), LinkedColorMode.Linked))
				.WithFontStyle(ModableValue<ImmutableFontStyle>.Manual(new ImmutableFontStyle(System.Windows.FontWeights.Bold, System.Windows.FontStyles.Normal, false, false)));

			// Header-row cells outside the header column get the underline and bold font.
			// Header-row text is bottom-aligned, centered and given a margin of 4. Footer-row
			// cells outside the header column get a border with only the first of six switches on.
			// Header-column cells between the header and footer rows get a rectangle with a
			// percentage width.
			ModifierGroup group = ModifierGroup.Default
				.WithName(ModableValue.Create("Style", NameSettingMode.Scoped))
				.WithActiveDomains(FilterDomain.Cells)
				.WithModifiers(
					HeaderUnderlinedModifier.Default
						.WithActiveDomains(FilterDomain.Cells)
						.Include(RowTypeFilter.Create(DimensionType.Header))
						.Exclude(ColumnTypeFilter.Create(DimensionType.Header))
						.WithLineColor(ModableValue<IColorPointer>.Manual(ColorPointer.FromRgb(160, 174, 192)))
						.WithLineWidth(ModableValue<double>.Manual(100d))
						.WithLineThickness(ModableValue.Create(2d, SettingMode.Scoped))
						.WithFontSettingsContainer(fontSettings),
					AlignmentModifier.Default
						.WithActiveDomains(FilterDomain.Text)
						.Include(RowTypeFilter.Create(DimensionType.Header))
						.WithVerticalAlignment(ModableValue.Create(VerticalAlignment.Bottom, SettingMode.Scoped)),
					ParagraphStyleModifier.Default
						.WithActiveDomains(FilterDomain.Text)
						.Include(RowTypeFilter.Create(DimensionType.Header))
						.WithAlignment(ModableValue.Create(HorizontalAlignment.Center, SettingMode.Scoped)),
					MarginModifier.Default
						.WithActiveDomains(FilterDomain.Text)
						.Include(RowTypeFilter.Create(DimensionType.Header))
						.WithMargin(ModableValue.Create(new Thickness(4), SettingMode.Scoped)),
					BorderModifier.Default
						.WithActiveDomains(FilterDomain.Cells)
						.Include(RowTypeFilter.Create(DimensionType.Footer))
						.Exclude(ColumnTypeFilter.Create(DimensionType.Header))
						.WithBorderSwitch(new BorderSwitch(true, false, false, false, false, false)),
					ShapeModifier.Default
						.WithActiveDomains(FilterDomain.Cells)
						.Include(ColumnTypeFilter.Create(DimensionType.Header))
						.Exclude(RowTypeFilter.Create(DimensionType.Header), RowTypeFilter.Create(DimensionType.Footer))
						.WithShapeType(ShapeType.Rectangle)
						.WithWidth(ModableValue<double, SizeSettingMode>.Create(SizeSettingMode.Percentage)));

			// The group is added to the table's existing modifiers instead of replacing them.
			tableObject = tableObject.WithModifiers(tableObject.Modifiers.Add(group));

			return tableObject;
		}

		/// <summary>
		/// Returns an embedded data service of the given size. Columns and rows must each be at
		/// least one, because index 0 is read.
		/// </summary>
		public IDataService CreateData(Int32 columns, Int32 rows)
		{
			EmbeddedData embeddedData = EmbeddedData.CreateEmpty(columns, rows);

			DataDimensionKey columnKey = embeddedData.Columns[0].Key;

			// Labels the first column on every row except the first and last. With five rows that
			// is rows 1 to 3, which leaves the first column's header and footer cells empty.
			for (int i = 1; i + 1 < embeddedData.Rows.Count; i++)
			{
				embeddedData = embeddedData.SetCell(
					new CellDataKey(columnKey, embeddedData.Rows[i].Key),
					new ContentCell(
						new TextRun("Row header", TextStyle.Empty),
						InteriorStyle.Empty));
			}

			DataDimensionKey rowKey = embeddedData.Rows[0].Key;

			for (int i = 1; i < embeddedData.Columns.Count; i++)
			{
				embeddedData = embeddedData.SetCell(
					new CellDataKey(embeddedData.Columns[i].Key, rowKey),
					new ContentCell(
						new TextRun("Header", TextStyle.Empty),
						InteriorStyle.Empty));
			}

			// Skipped for a one-row grid, so footer text does not overwrite the header row written
			// just above.
			if (embeddedData.Rows.Count > 1)
			{
				DataDimensionKey footerRowKey = embeddedData.Rows[embeddedData.Rows.Count - 1].Key;

				for (int i = 1; i < embeddedData.Columns.Count; i++)
				{
					embeddedData = embeddedData.SetCell(
						new CellDataKey(embeddedData.Columns[i].Key, footerRowKey),
						new ContentCell(
							new TextRun("Footer", TextStyle.Empty),
							InteriorStyle.Empty));
				}
			}

			return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), embeddedData);
		}
	}
}
