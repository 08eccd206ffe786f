using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Reading.Excel;
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;
using Grunt.Sources.XmlSpreadsheet;
using System;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Data.Infrastructure;
using AldataInfrastructure=Dratanor.Data.Infrastructure;
using AlpiIr=Dratanor.Data.Parsing;
using AlpiReadWr=Dratanor.Data.Reading.Excel;
using AlpiStWr=Dratanor.Data.Reading.Excel;
using AlssmlDriver=Dratanor.SpreadsheetML;

using TableType=Dratanor.SpreadsheetML.ITable;
using StyleType=Dratanor.SpreadsheetML.Style;

namespace Dratanor.Data.Readers.SpreadsheetML {
	/// <summary>
	/// Simply read a SpreadsheetML table into a raw data format, nothing more, nothing less.
	/// It is also instantiated using DI instead of using a static global config, insuring
	/// testability.
	/// </summary>
	public sealed class SpreadsheetMLTableReader : ISpreadsheetMLTableReader
	{
		// Injected:
		private readonly AlpiIr.IExcelDataParser _excelDataParser;
        private readonly RawSmlTableReader _rawSmlTableReader;
        /// <summary>
        /// Only the parser is injected. The raw table reader is created per instance and holds no
        /// shared state across readers.
        /// </summary>
        public SpreadsheetMLTableReader(AlpiIr.IExcelDataParser excelDataParser)
        {
			_excelDataParser = excelDataParser;
			_rawSmlTableReader = new RawSmlTableReader();
		}

		/// <summary>
		/// Marries the raw cell and underlying data content.
		/// </summary>
		private static ContentCell CreateContentCell(SmlCell cell, Text content, ImmutableDictionary<string, InteriorStyle> interiorStyles, string formula) {
			string styleId = cell.Style.Id;
			// The lookup throws if the cell's style id was not among the combined styles. Both
			// caches hold exactly those ids.
			InteriorStyle interiorStyle = interiorStyles[styleId];
			return new ContentCell(content, interiorStyle, formula);
		}

		private AldataInfrastructure.Text CreateDateContent(string value, AlssmlDriver.Style style, TextStyle textStyle) {
			string format = GetNumberFormat(style);
			// DateTime.Parse follows the current culture and throws on text it cannot read.
			DateTime dt = DateTime.Parse(value);
			return _excelDataParser.ParseDate(dt, textStyle, format);
		}

		/// <summary>
		/// Returns the cell's formula, or null if formulas are not to be read.
		/// </summary>
		private static string CreateFormula(SmlCell cell, ReadingInstruction readingInstruction) => readingInstruction.Formulas ? cell.formula : null;

		private AldataInfrastructure.Text CreateTextContent(SmlCell cell, ImmutableDictionary<string, TextStyle> textStyles, ReadingInstruction readingInstruction) {
			var result = cell.InlinesToString();
			// Null inline text short-circuits before the data type switch, so an empty cell of any
			// type becomes empty content.
			if (result == null)
				return AldataInfrastructure.Text.Empty;
			NumberFormatReading numberFormatting = readingInstruction.NumberFormatReading;
			// Same lookup rule as the interior styles: the id must be in the cache or this throws.
			var textStyle = textStyles[cell.Style.Id];
			return cell.DataType switch {
				AlssmlDriver.DataType.Error => _excelDataParser.ParseString(result, null, textStyle),
				AlssmlDriver.DataType.String =>
					readingInstruction.IsSuperOrSubscript
						? _excelDataParser.ParseString(result, new AlpiIr.BaselineAlignmentCharacterMap(GetBaselineAlignments(cell.GetSuperscriptIndices(), cell.GetSubscriptIndices())), textStyle)
						: _excelDataParser.ParseString(result, null, textStyle),
				AlssmlDriver.DataType.Number => CreateValueContent(result, cell.Style, textStyle, numberFormatting),
				AlssmlDriver.DataType.DateTime => CreateDateContent(result, cell.Style, textStyle),
				AlssmlDriver.DataType.Boolean => Text.FromInline(new BooleanRun(result != "0", textStyle)),
				_ => throw new NotSupportedException($"The value type '{cell.DataType} is currently not supported")
			};
		}

		private Infrastructure.Text CreateValueContent(string value, AlssmlDriver.Style style, TextStyle textStyle, NumberFormatReading numberFormatReading) {
			// The value must be in invariant form, such as "1.5E3" for 1500. Anything else throws
			// a FormatException.
			if (!double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double number)) {
				throw new FormatException($"Could not parse value {value} with current culture {System.Globalization.CultureInfo.CurrentCulture}");
			}
			// If number formats are not to be read, then return the number as it is
			if (numberFormatReading == NumberFormatReading.None)
				// Return the number using the default number format
				return Infrastructure.Text.FromInline(new NumberRun(new Number(number, CompositeNumberFormat.Default), textStyle));
			// Otherwise read it with the cell's number format:
			string format = GetNumberFormat(style);
			return _excelDataParser.ParseDouble(number, textStyle, format);
		}

		private static Func<int, AlpiIr.ExcelBaselineAlignment?> GetBaselineAlignments(ImmutableHashSet<int> superscripts, ImmutableHashSet<int> subscripts) {
			// Superscript wins when an index is in both sets. An index in neither set yields null,
			// meaning normal baseline.
			static AlpiIr.ExcelBaselineAlignment? GetBaselineAlignment(int index, ImmutableHashSet<int> superscripts, ImmutableHashSet<int> subscripts) =>
				superscripts.Contains(index)
					? AlpiIr.ExcelBaselineAlignment.Superscript
					: subscripts.Contains(index)
					? AlpiIr.ExcelBaselineAlignment.Subscript
					: new AlpiIr.ExcelBaselineAlignment?();
			return i => GetBaselineAlignment(i, superscripts, subscripts);
		}

		/// <summary>
		/// A style without a custom number format passes an empty format string to the parser.
		/// </summary>
		private static string GetNumberFormat(StyleType style) => style.NumberFormat?.CustomFormat ?? string.Empty;

		private static Color? ReadBackgroundColor(StyleType style, AlpiReadWr.InteriorStyleReadFlag interiorStyleReadFlag) =>
			interiorStyleReadFlag.HasFlag(AlpiReadWr.InteriorStyleReadFlag.Background)
				? ReadColor(style.Interior?.Color)
				: default;

		private static bool? ReadBold(AlssmlDriver.Font font, AlpiStWr.TextStyleReadFlag textStyleReadFlag) {
			// If they have not chosen to read this component of the text style, then it shouldn't wipe out the underlying bold setting
			if (!textStyleReadFlag.HasFlag(AlpiStWr.TextStyleReadFlag.Bold))
                return null;
			// If the font reading flag is set, but the font is null, then that would indicate it is not bold,
			// therefore, we return a concrete value of false
			return font?.Bold ?? false;
		}

		private static BorderStyle ReadBorder(AlssmlDriver.Border border) {
			var borderColor = ToColor(border.Color);
			var borderLineStyle = ToLineStyle(border.LineStyle, border.Weight);
			var borderThickness = ToThickness(border.Weight, borderLineStyle);
			return new BorderStyle(borderColor, borderThickness, borderLineStyle);
		}

		private static CellBorders ReadBorders(StyleType style, AlpiReadWr.InteriorStyleReadFlag interiorStyleReadFlag) {
			// Borders are skipped entirely unless the Borders flag is requested.
			if ((interiorStyleReadFlag & AlpiReadWr.InteriorStyleReadFlag.Borders) == 0)
				return CellBorders.None;
			if (!style.Borders.Any())
				return CellBorders.None;
			// A side without a border entry keeps the default BorderStyle. When a side appears
			// twice, the later entry wins.
			BorderStyle top = default;
			BorderStyle bottom = default;
			BorderStyle left = default;
			BorderStyle right = default;
			// Create border styles for each border
			foreach (var border in style.Borders) {
				// Positions other than the four sides are ignored.
				switch (border.Position) {
					case AlssmlDriver.Position.Top:
						top = ReadBorder(border);
						break;
					case AlssmlDriver.Position.Bottom:
						bottom = ReadBorder(border);
						break;
					case AlssmlDriver.Position.Left:
						left = ReadBorder(border);
						break;
					case AlssmlDriver.Position.Right:
						right = ReadBorder(border);
						break;
				}
			}
			return new CellBorders(top, bottom, left, right);
		}

		private static Color? ReadColor(System.Drawing.Color? color) => color.HasValue ? ToColor(color.Value) : default(Color?);

		private static ImmutableFontFamily ReadFontFamily(AlssmlDriver.Font font, AlpiStWr.TextStyleReadFlag textStyleReadFlag, StyleType defaultStyle) {
			// If they haven't included font family in the schema, then we should return a concrete none value
			if (!textStyleReadFlag.HasFlag(AlpiStWr.TextStyleReadFlag.FontFamily))
				return null;
			// With no font name on the cell's style, the "Default" style's name is used. If that
			// is missing too, no family is set.
			var fontName = font?.FontName;
			if (fontName == null) {
				var defaultFontFamily = defaultStyle?.Font?.FontName;
				return defaultFontFamily != null ? new ImmutableFontFamily(defaultFontFamily) : null;
			}
			return new ImmutableFontFamily(fontName);
		}

		private static double? ReadFontSize(AlssmlDriver.Font font, AlpiStWr.TextStyleReadFlag textStyleReadFlag, StyleType defaultStyle) {
			// If they haven't included font size in the schema, then we should return a concrete none value
			if (!textStyleReadFlag.HasFlag(AlpiStWr.TextStyleReadFlag.FontSize))
				return null;
			// A size of 0 becomes 10 and does not fall back to the default style. Only a missing
			// font or missing size falls back to the "Default" style's size, which may itself be
			// null.
			return font?.Size switch {
				null => default(double?),
				0 => 10,
				_ => font.Size
			} ?? defaultStyle?.Font?.Size;
		}

		private static Color? ReadForegroundColor(AlssmlDriver.Font font, AlpiStWr.TextStyleReadFlag textStyleReadFlag, StyleType defaultStyle) {
			if (!textStyleReadFlag.HasFlag(AlpiStWr.TextStyleReadFlag.ForegroundColor))
				return default;
			// If it is not set (and the default is null), we return absence
			var color = font?.Color ?? defaultStyle?.Font?.Color;
			// Rebuilds the colour from its ARGB parts, so alpha is kept.
			return color.HasValue
				? Color.FromArgb(color.Value.A, color.Value.R, color.Value.G, color.Value.B)
				: default(Color?);
		}

		private static TextAlignment? ReadHorizontalAlignment(AlssmlDriver.Alignment alignment, AlpiStWr.TextStyleReadFlag textStyleReadFlag) {
			if (!textStyleReadFlag.HasFlag(AlpiStWr.TextStyleReadFlag.HorizontalAlignment))
				return default;
			// If there's no alignment, then absence is what we will return
			switch (alignment?.HorizontalAlignment) {
				case AlssmlDriver.Horizontal.Right:
					return TextAlignment.Right;
				case AlssmlDriver.Horizontal.Left:
					return TextAlignment.Left;
				case AlssmlDriver.Horizontal.Center:
					return TextAlignment.Center;
				default:
					return default;
			}
		}

		private static AldataInfrastructure.InteriorStyle ReadInteriorStyle(StyleType style, AlpiReadWr.InteriorStyleReadFlag interiorStyleReadFlag) {
			var backgroundColor = ReadBackgroundColor(style, interiorStyleReadFlag);
			var cellBorders = ReadBorders(style, interiorStyleReadFlag);
			// The shared Empty instance is used when neither background nor borders were read.
			if (backgroundColor == null && cellBorders.IsEmpty) {
				return AldataInfrastructure.InteriorStyle.Empty;
			}
			return new AldataInfrastructure.InteriorStyle(backgroundColor, cellBorders);
		}

		private static ImmutableDictionary<string, AldataInfrastructure.InteriorStyle> ReadInteriorStyles(SmlStyles styles, AlpiReadWr.InteriorStyleReadFlag interiorStyleReadFlag) {
			var dictBuilder = ImmutableDictionary.CreateBuilder<string, AldataInfrastructure.InteriorStyle>();
			foreach (var keyValue in styles) {
				var key = keyValue.Key;
				var value = keyValue.Value;
				var interiorStyle = ReadInteriorStyle(value, interiorStyleReadFlag);
				dictBuilder.Add(key, interiorStyle);
			}
			return dictBuilder.ToImmutable();
		}

		private static bool? ReadItalic(AlssmlDriver.Font font, AlpiStWr.TextStyleReadFlag textStyleReadFlag) {
			// If they have not chosen to read this component of the text style, then it shouldn't wipe out the underlying italic setting
			if (!textStyleReadFlag.HasFlag(AlpiStWr.TextStyleReadFlag.Italic))
				return null;
			// If the font reading flag is set, but the font is null, then that would indicate that it is not italic,
			// therefore, we return a concrete value of false
			return font?.Italic ?? false;
		}

		private static TextStyle ReadTextStyle(StyleType style, AlpiReadWr.TextStyleReadFlag textStyleReadFlag, StyleType defaultStyle) {
			var font = style.Font;
			var foregroundColor = ReadForegroundColor(font, textStyleReadFlag, defaultStyle);
			var fontFamily = ReadFontFamily(font, textStyleReadFlag, defaultStyle);
			var fontSize = ReadFontSize(font, textStyleReadFlag, defaultStyle);
			var bold = ReadBold(font, textStyleReadFlag);
			var italic = ReadItalic(font, textStyleReadFlag);
			var underline = ReadUnderline(font, textStyleReadFlag);
			var horzAlign = ReadHorizontalAlignment(style.Alignment, textStyleReadFlag);
			// The background is left unset here because cell background is carried by the interior
			// style instead.
			return TextStyle.Create(default(Color?), foregroundColor, fontFamily, fontSize, bold, italic, underline, horzAlign);
		}


		private static ImmutableDictionary<string, TextStyle> ReadTextStyles(SmlStyles styles, AlpiReadWr.TextStyleReadFlag textStyleReadFlag) {
			// The "Default" style may be absent. Every fallback below reads it through
			// null-conditional access.
			var defaultStyle = styles.TryGetStyle("Default");
			var dictBuilder = ImmutableDictionary.CreateBuilder<string, TextStyle>();
			foreach (var keyValue in styles) {
				var key = keyValue.Key;
				var value = keyValue.Value;
				var textStyle = ReadTextStyle(value, textStyleReadFlag, defaultStyle);
				dictBuilder.Add(key, textStyle);
			}
			return dictBuilder.ToImmutable();
		}
		private static bool? ReadUnderline(AlssmlDriver.Font font, AlpiStWr.TextStyleReadFlag textStyleReadFlag) {
			// If they have not chosen to read this component of the text style, then it shouldn't wipe out the underlying underline setting
			if (!textStyleReadFlag.HasFlag(AlpiStWr.TextStyleReadFlag.Underline))
				return null;
			return font?.Underline switch {
				// If the font reading flag is set, but the font is null, then that would indicate that it is not underlined, therefore, we return a concrete value of false
				null => false,
				AlssmlDriver.Underline.None => false,
				_ => true
			};
		}

		private static Color ToColor(System.Drawing.Color color) => Color.FromArgb(color.A, color.R, color.G, color.B);

		private static BorderLineStyle ToLineStyle(AlssmlDriver.LineStyle? borderLineStyle, int? borderWeight) {
			// If no style is specified, the default is a solid line
			if (borderLineStyle == null)
				return BorderLineStyle.Solid;
			// Safe here, since null was handled just above.
			var lineStyle = borderLineStyle.GetValueOrDefault();
			switch (lineStyle) {
				case AlssmlDriver.LineStyle.Double: return BorderLineStyle.Double;
				case AlssmlDriver.LineStyle.Dash: return BorderLineStyle.Dash;
				case AlssmlDriver.LineStyle.Dot: return BorderLineStyle.MediumDash;
				// A continuous line with no weight is read as dotted; once a weight is given it
				// becomes solid. ToThickness then gives the weightless case the hairline width.
				case AlssmlDriver.LineStyle.Continuous: return borderWeight == null ? BorderLineStyle.Dot : BorderLineStyle.Solid;
				default: return BorderLineStyle.Solid;
			}
		}

		/// <summary>
		/// Worked example: Continuous with weight 2 gives a solid border 2 thick. A double line
		/// always gets the thin weight, whatever weight it carries.
		/// </summary>
		private static double ToThickness(int? borderWeight, BorderLineStyle lineStyle) =>
			// If this is a double-line border
			lineStyle == BorderLineStyle.Double
				// Then the spacing within it is that of a thin border
				? Helpers.StyleHelper.BorderWeightThin
				// Otherwise, if the weight is null (which is a hairline), then the width is hairline, otherwise the weight value
				: borderWeight == null
				? Helpers.StyleHelper.BorderWeightHairline
				: borderWeight.Value;

		//##########
		//# PUBLIC #
		//##########
		public RawData<AldataInfrastructure.ContentCell>.Builder Read(TableType table, ImmutableDictionary<string, StyleType> styles, ReadingInstruction readingInstruction) {
			// The builder needs a known size, so both expanded counts are required.
			if (!table.ExpandedColumnCount.HasValue || !table.ExpandedRowCount.HasValue) {
				throw new System.InvalidOperationException("Unknown dimensions");
			}
			int columns = table.ExpandedColumnCount.Value;
			int rows = table.ExpandedRowCount.Value;
			// First: Build the combined style definitions, then read the raw cells of the table with them
			var smlStyles = SmlStyleBuilder.Build(styles);
			var smlTable = _rawSmlTableReader.Read(table, smlStyles);
			var sheetBuilder = new RawData<AldataInfrastructure.ContentCell>.Builder(columns, rows);
			// Now we will construct text styles out of each of these and cache them, we'll do the same for interior styles
			var textStyles = ReadTextStyles(smlStyles, readingInstruction.TextStyleReadFlag);
			var interiorStyles = ReadInteriorStyles(smlStyles, readingInstruction.InteriorStyleReadFlag);
			// Rows are dimension 0 and columns dimension 1. The loops walk the raw table's own
			// bounds, while the builder was sized from the expanded counts.
			for (int row = 0; row < smlTable.GetLength(0); row++) {
				for (int col = 0; col < smlTable.GetLength(1); col++) {
					// The formula is read independently of the parsed content, so a formula cell
					// still gets its value.
					var formula = CreateFormula(smlTable[row, col], readingInstruction);
					var content = CreateTextContent(smlTable[row, col], textStyles, readingInstruction);
					sheetBuilder[col, row] = CreateContentCell(smlTable[row, col], content, interiorStyles, formula);
				}
			}
			return sheetBuilder;
		}

	}
}
