using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// Finds the Excel applications that are already running.
    /// </summary>
    public interface IExistingExcelSessionResolver
    {
        IEnumerable<IExcelSession> Resolve();
    }
}
