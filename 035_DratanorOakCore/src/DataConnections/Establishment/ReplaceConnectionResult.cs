/*
 * Pairs the import definition built from a workbook selection with the raw data imported through
 * it.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Oak.Core.DataConnections.Establishment;

public sealed record ReplaceConnectionResult(
	IExcelImportDefinition ImportDefinition,
	RawData<ContentCell> NewData
);
