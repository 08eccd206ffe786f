/*
 * Workbook view giving its full name and whether it has any windows.
 */
namespace Dratanor.Excel
{
	public interface IWorkbook
	{
		string FullName { get; }
		bool HasWindows { get; }
	}
}
