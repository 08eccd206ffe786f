namespace Dratanor.PowerPoint
{
    /// <summary>
    /// What slides and layouts belong to: a presentation.
    /// </summary>
    public interface ISlideParent
    {
    }
}
