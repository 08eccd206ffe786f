/*
 * Empty marker interface over IView, distinguished from other views by type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideSorterView : IView
    {
    }
}
