/*
 * Creates and starts a new Excel instance on every request instead of reusing one; callers dispose
 * it to quit Excel.
 */
using Excel = Microsoft.Office.Interop.Excel;

namespace Dratanor.Data.Readers.Excel
{
	/// <summary>Provides <see cref="Excel.Application"/> instances.</summary>
	public sealed class ExcelApplicationPool : IExcelApplicationPool
	{
		public IPooledExcelApplication GetAvailableInstance()
		{
			var instance = new ExcelApplicationInstance();
			instance.Start();
			return instance;
		}
	}
}
