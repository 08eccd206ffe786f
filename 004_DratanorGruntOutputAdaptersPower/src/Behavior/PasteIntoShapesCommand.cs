using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Fills the selected shapes with the cells of an Excel range, one cell a shape.
    /// </summary>
    public sealed class PasteIntoShapesCommand
    {
        public PasteIntoShapesCommand(ExcelAddress excelAddress, IDocumentWindow documentWindow, DocumentUtilityHub documentUtilities)
        {
            ExcelAddress = excelAddress;
            DocumentWindow = documentWindow;
            DocumentUtilities = documentUtilities;
        }

        public DocumentUtilityHub DocumentUtilities { get; }

        public IDocumentWindow DocumentWindow { get; }

        public ExcelAddress ExcelAddress { get; }
    }
}
