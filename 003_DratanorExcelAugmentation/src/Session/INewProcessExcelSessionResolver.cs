namespace Dratanor.Excel.Augmentation.Session
{
    /// <summary>
    /// Starts an Excel of its own; a hidden one serves reading and is never shown to the user.
    /// </summary>
    public interface INewProcessExcelSessionResolver
    {
        IOwnedExcelSession Resolve(bool startHidden);
    }
}
