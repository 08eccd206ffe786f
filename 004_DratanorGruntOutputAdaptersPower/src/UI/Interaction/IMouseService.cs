namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The mouse as the slide interface of a window sees it.
    /// </summary>
    public interface IMouseService
    {
    }
}
