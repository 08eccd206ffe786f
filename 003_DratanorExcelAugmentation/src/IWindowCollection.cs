using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The windows a workbook is shown in.
    /// </summary>
    public interface IWindowCollection : IEnumerable<IWindow>
    {
    }
}
