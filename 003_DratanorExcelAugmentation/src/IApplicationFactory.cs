namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// Wraps a host Excel application object.
    /// </summary>
    public interface IApplicationFactory
    {
        IApplication Create(Microsoft.Office.Interop.Excel.Application com_application);
    }
}
