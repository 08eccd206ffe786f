/*
 * Holds a workbook and a range together as a plain pair, with no null checks or equality.
 */
using Dratanor.Data.Readers.Excel;

namespace Dratanor.Data.Primitives.Excel;

public sealed class ExcelDataSourceInfo
{
	public ExcelDataSourceInfo(Workbook workbook, IExcelRange excelRange)
	{
		Workbook = workbook;
		ExcelRange = excelRange;
	}

	public Workbook Workbook { get; }

	public IExcelRange ExcelRange { get; }
}
