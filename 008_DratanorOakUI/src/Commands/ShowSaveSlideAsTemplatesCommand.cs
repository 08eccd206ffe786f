namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the dialog that saves the selected slides as templates (the add-slide-as-template menu bakes it).
    /// </summary>
    public sealed class ShowSaveSlideAsTemplatesCommand
    {
    }
}
