using System;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// An Excel the add-in works with for a while; disposing it lets go of that Excel.
    /// </summary>
    public interface IExcelSession : IDisposable
    {
        IApplication GetApplication();
    }
}
