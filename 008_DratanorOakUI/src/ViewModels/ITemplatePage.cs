namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A page of the template gallery window (the gallery itself, a preview).
    /// </summary>
    public interface ITemplatePage
    {
    }
}
