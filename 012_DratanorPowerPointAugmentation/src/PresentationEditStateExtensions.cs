using Dratanor.Office;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// An edit state counts as editable when it is either Editable or ReadOnlyRecommended.
    /// </summary>
    public static class PresentationEditStateExtensions
    {
        public static bool IsActuallyEditable(this PresentationEditState presentationEditState)
        {
            return presentationEditState == PresentationEditState.Editable ||
                   presentationEditState == PresentationEditState.ReadOnlyRecommended;
        }
    }
}
