/*
 * Declares a pane type that adds no members to IPane.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideMasterPane : IPane
    {
    }
}
