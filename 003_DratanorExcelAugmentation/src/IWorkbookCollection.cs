using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The open workbooks of an application.
    /// </summary>
    public interface IWorkbookCollection : IEnumerable<IWorkbook>
    {
        IWorkbook Add();
        IWorkbook Open(string path, bool updateLinks, bool readOnly);
    }
}
