using Dratanor.Data;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DataImport;

/// <summary>
/// The cells read from a range, with the hidden state of its columns and rows.
/// </summary>
public interface IExcelImportResult
{
	RawData<ContentCell> Data { get; }

	bool[] ColumnHidden { get; }

	bool[] RowHidden { get; }
}
