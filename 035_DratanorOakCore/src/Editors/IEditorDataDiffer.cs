/*
 * Updates a workbook from embedded data by applying the differences.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Oak.Core.Editors;

public interface IEditorDataDiffer
{
	void DiffUpdate(IWorkbook workbook, EmbeddedData data);
}
