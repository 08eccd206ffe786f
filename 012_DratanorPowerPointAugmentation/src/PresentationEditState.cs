namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Editing restriction of a presentation, ordered from editable to final; None stands before
    /// the first state is known, and is not editable.
    /// </summary>
    public enum PresentationEditState
    {
        None = -1,
        Editable = 0,
        ReadOnlyRecommended = 1,
        ReadOnly = 2,
        Final = 3
    }
}
