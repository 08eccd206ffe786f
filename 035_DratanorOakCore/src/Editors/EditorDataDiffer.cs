using Dratanor.Data.Infrastructure;
using Grunt.Office.Augmentation.Excel;

namespace Dratanor.Oak.Core.Editors;

public sealed class EditorDataDiffer : IEditorDataDiffer
{
	public void DiffUpdate(IWorkbook workbook, EmbeddedData data)
	{
	}
}
