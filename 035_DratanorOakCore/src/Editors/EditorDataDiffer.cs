/*
 * DiffUpdate has an empty body, so workbook and data stay unchanged.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Oak.Core.Editors;

public sealed class EditorDataDiffer : IEditorDataDiffer
{
	public void DiffUpdate(IWorkbook workbook, EmbeddedData data)
	{
	}
}
