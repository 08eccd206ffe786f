/*
 * Empty marker interface over IPane, distinguished from other panes by type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface INotesPane : IPane
    {
    }
}
