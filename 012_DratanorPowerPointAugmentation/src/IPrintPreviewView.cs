/*
 * Empty marker interface over IView; its distinct type is its purpose.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IPrintPreviewView : IView
    {
    }
}
