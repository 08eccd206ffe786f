/*
 * A selection that exposes one custom layout.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISingleCustomLayoutSelection : ISelection
    {
        ICustomLayout CustomLayout { get; }
    }
}
