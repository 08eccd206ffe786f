/*
 * Maps an Excel range to an address definition: named ranges keep name and cast scope, specific
 * ranges keep worksheet and converted range; other types and null give null.
 */
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Office.Augmentation;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Oak.Core.Data;

public static class ExcelAddressExtensions
{
	public static IAddressDefinition? ToAddressDefinition(this IExcelRange? excelRange) => excelRange switch
	{
		NamedRange namedRange => new NamedRangeDefinition(namedRange.Name, (Dratanor.Excel.Augmentation.Scope)namedRange.Scope),
		SpecificExcelRange specificRange => new RangeAddressDefinition(specificRange.Worksheet, specificRange.Range.ToRangeDefinition()),
		_ => null
	};
}
