/*
 * Bundles a Workbook and a DataImportResult into one record value.
 */
using Dratanor.SpreadsheetML;

namespace Dratanor.Data.Readers.SpreadsheetML;

public sealed record SpreadsheetMLReadResult(
	Workbook Workbook,
	DataImportResult DataImportResult
	);
