/*
 * Chooses how Excel range data is read, either with a default reader or with a heuristic
 * number-format reader. The heuristic reader is used only when the FastChartReading flag is on,
 * the instruction does not ask for complete number formats, and the range is large and lopsided.
 * Both readers are built once and returned on every call.
 */
using Dratanor.Data.Excel.Readers;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Parsing;
using Dratanor.Data.Reading.Excel;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Excel.Augmentation;
using Grunt.Sources.Excel;

namespace Dratanor.Oak.Core.DataImport;

public sealed class StrategicExcelDataReaderResolver : IExcelDataReaderResolver
{
	private readonly HeuristicNumberFormatExcelDataReader _bestEffortReader;
	private readonly Configuration.IConfiguration _configuration;
	private readonly DefaultExcelDataReader _defaultReader;

	public StrategicExcelDataReaderResolver(
		Configuration.IConfiguration configuration,
		IExcelReader excelReader,
		IExcelPropertyReader excelPropertyReader,
		IExcelRangeStyleReader excelRangeDataReader,
		IExcelDataParser excelDataParser)
	{
		_configuration = configuration;
		_defaultReader = new DefaultExcelDataReader(excelReader, excelPropertyReader, excelRangeDataReader, excelDataParser);
		_bestEffortReader = new HeuristicNumberFormatExcelDataReader(excelPropertyReader, excelDataParser, excelReader);
	}

	/// <summary>
	/// Large means more than 15 in either dimension, so 16 columns by 1 row already counts as
	/// large.
	/// </summary>
	private bool IsLargeReadArea(int columnCount, int rowCount)
	{
		return columnCount > 15 || rowCount > 15;
	}

	/// <summary>
	/// True only when second is strictly more than double first; for example, 10 versus 20 is
	/// false, but 10 versus 21 is true.
	/// </summary>
	private bool IsMuchLarger(int first, int second)
	{
		return second > first * 2;
	}

	private bool IsOneDimensionMuchLargerThanTheOther(int columnCount, int rowCount)
	{
		return IsMuchLarger(columnCount, rowCount) || IsMuchLarger(rowCount, columnCount);
	}

	private bool ReadAllNumberFormats(NumberFormatReading numberFormatReading)
	{
		return numberFormatReading == NumberFormatReading.Complete;
	}

	/// <summary>
	/// Example: 20 columns by 5 rows is large, and 20 exceeds twice 5, so the heuristic reader is
	/// returned. For 16 columns by 10 rows, neither dimension exceeds double the other, so the
	/// default reader is returned.
	/// </summary>
	public IExcelDataReader Resolve(RangeDefinition range, ReadingInstruction readingInstruction)
	{
		if (!_configuration.IsEnabled("FastChartReading")) return _defaultReader;

		var numberFormatReading = readingInstruction.NumberFormatReading;
		if (ReadAllNumberFormats(numberFormatReading)) return _defaultReader;

		var columnCount = range.ColumnCount;
		var rowCount = range.RowCount;

		if (IsLargeReadArea(columnCount, rowCount))
		{
			if (IsOneDimensionMuchLargerThanTheOther(columnCount, rowCount))
			{
				return _bestEffortReader;
			}
		}

		return _defaultReader;
	}
}
