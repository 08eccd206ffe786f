/*
 * Empty marker interface over IView that only names a view kind.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideMasterView : IView
    {
    }
}
