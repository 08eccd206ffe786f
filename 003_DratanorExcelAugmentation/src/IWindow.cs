using System;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A window a workbook is shown in.
    /// </summary>
    public interface IWindow
    {
        IntPtr Handle { get; }
        bool IsVisible { get; }
    }
}
