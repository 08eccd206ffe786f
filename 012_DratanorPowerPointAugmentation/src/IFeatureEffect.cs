/*
 * Declares a readable and writable Effect for objects that support effects.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureEffect
    {
        Effect Effect { get; set; }
    }
}
