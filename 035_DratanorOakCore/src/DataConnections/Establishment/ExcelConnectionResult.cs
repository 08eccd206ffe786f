/*
 * Pairs a new Excel data service with the data service it replaces and the key map between their
 * data.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Cloning;

namespace Dratanor.Oak.Core.DataConnections.Establishment;

public sealed record ExcelConnectionResult(
	ExcelDataService ExcelDataService,
	IDataService Original,
	KeyMap DataKeyMap);
