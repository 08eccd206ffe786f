namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Editing restriction of a presentation, ordered from editable to final.
    /// </summary>
    public enum PresentationEditState
    {
        Editable = 0,
        ReadOnlyRecommended = 1,
        ReadOnly = 2,
        Final = 3
    }
}
