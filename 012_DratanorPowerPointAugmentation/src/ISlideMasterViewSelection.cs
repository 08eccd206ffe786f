/*
 * Marker interface over ISelection with no members, used as a type tag.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideMasterViewSelection : ISelection
    {
    }
}
