/*
 * Asynchronous contract for listing open workbooks and for requesting an Excel range in a given
 * file, starting from a range hint.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Dratanor.Data.Excel;
using Dratanor.Data.Primitives;
using Dratanor.Data.Readers.Excel;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Communication.Services
{
	public interface IExcelService
	{
		Task<ImmutableArray<Workbook>> RequestOpenWorkbooks();

		Task<IExcelRange> RequestRangeAsync(IFilePath filePath, IExcelRange rangeHint);
	}
}
