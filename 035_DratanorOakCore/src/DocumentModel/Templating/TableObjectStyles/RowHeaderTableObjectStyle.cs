/*
 * Styles a table with a header row and a header column, and builds sample data for that layout.
 * ApplyStyle marks the first data row and first data column as auto-sized headers. It then appends
 * a modifier group whose filters select cells by those header types. CreateData labels the first
 * row and first column of a blank grid so the header cells have text.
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
	public sealed class RowHeaderTableObjectStyle : ITableObjectStyle
	{
		/// <summary>
		/// Shared instance; the class has no instance fields, so one object serves every call.
		/// </summary>
		public static RowHeaderTableObjectStyle Instance { get; } = new RowHeaderTableObjectStyle();

		public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
		{
			// Only the first column and the first row get structure entries, so data must have at
			// least one of each.
			DimensionStructure Columns = new DimensionStructure(
				ImmutableList.Create(new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Columns[0].Key, GridLength.Auto, DimensionType.Header)),
				Maybe<SortingDefinition>.Empty,
				Maybe<FilterDefinition>.Empty);

			DimensionStructure Rows = new DimensionStructure(
				ImmutableList.Create(new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), data.Rows[0].Key, GridLength.Auto, DimensionType.Header)),
				Maybe<SortingDefinition>.Empty,
				Maybe<FilterDefinition>.Empty);

			tableObject = tableObject.WithStructure(new Structure(Columns, Rows));

			var fontSettings = FontSettingsContainer.Create()
				.WithFontColor(ModableValue<IColorPointer, LinkedColorMode>.Create(ColorPointer.FromRgb(45, 55, 72), LinkedColorMode.Linked))
				.WithFontStyle(ModableValue<ImmutableFontStyle>.Manual(new ImmutableFontStyle(System.Windows.FontWeights.Bold, System.Windows.FontStyles.Normal, false, false)));

			// Header-row cells outside the header column get the underline and bold font, and all
			// header-row text is bottom-aligned, centered and given a margin of 4. Cells outside
			// the header row get a border of thickness 1 with only the last of six switches on.
			// Header-column cells below the header row get a filled rectangle with margin (0, 4,
			// 0, 4). All header-column text, including the top-left cell, gets margin (20, 4, 20,
			// 4).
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
						.Exclude(RowTypeFilter.Create(DimensionType.Header))
						.WithThickness(1)
						.WithLine(Key.FromInt32(2))
						.WithColor(ColorPointer.FromRgb(203, 213, 224))
						.WithBorderSwitch(new BorderSwitch(false, false, false, false, false, true)),
					ShapeModifier.Default
						.WithActiveDomains(FilterDomain.Cells)
						.Include(ColumnTypeFilter.Create(DimensionType.Header))
						.Exclude(RowTypeFilter.Create(DimensionType.Header))
						.WithShapeType(ShapeType.Rectangle)
						.WithMargin(ModableValue.Create(new Thickness(0, 4, 0, 4), SettingMode.Scoped))
						.WithFillColor(ModableValue<IColorPointer>.Manual(ColorPointer.FromRgb(237, 242, 247)))
						.WithWidth(ModableValue<double, SizeSettingMode>.Create(SizeSettingMode.Percentage)),
					MarginModifier.Default
						.WithActiveDomains(FilterDomain.Text)
						.Include(ColumnTypeFilter.Create(DimensionType.Header))
						.WithMargin(ModableValue.Create(new Thickness(20, 4, 20, 4), SettingMode.Scoped)));

			// The group is added to the table's existing modifiers instead of replacing them.
			tableObject = tableObject.WithModifiers(tableObject.Modifiers.Add(group));

			return tableObject;
		}

		/// <summary>
		/// Columns and rows must each be at least one, because index 0 is read from both.
		/// </summary>
		public IDataService CreateData(Int32 columns, Int32 rows)
		{
			EmbeddedData embeddedData = EmbeddedData.CreateEmpty(columns, rows);

			DataDimensionKey columnKey = embeddedData.Columns[0].Key;

			// Every first-column cell from row 1 on gets a label numbered by its row index. With
			// four rows that gives "Header 1" to "Header 3", and the top-left cell stays empty.
			for (int i = 1; i < embeddedData.Rows.Count; i++)
			{
				embeddedData = embeddedData.SetCell(
					new CellDataKey(columnKey, embeddedData.Rows[i].Key),
					new ContentCell(
						new TextRun($"Header {i}", TextStyle.Empty),
						InteriorStyle.Empty));
			}

			DataDimensionKey rowKey = embeddedData.Rows[0].Key;

			// The first row gets "Header" in every column after the first. No row is set aside as
			// a footer, so the last row keeps its numbered label.
			for (int i = 1; i < embeddedData.Columns.Count; i++)
			{
				embeddedData = embeddedData.SetCell(
					new CellDataKey(embeddedData.Columns[i].Key, rowKey),
					new ContentCell(
						new TextRun("Header", TextStyle.Empty),
						InteriorStyle.Empty));
			}

			return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), embeddedData);
		}
	}
}
