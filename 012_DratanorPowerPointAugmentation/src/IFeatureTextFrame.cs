/*
 * Combines the object, bounds, flip and z-order features with a HasTextFrame flag and a TextFrame2
 * accessor.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureTextFrame : IObject, IFeatureBounds, IFeatureFlip, IFeatureZOrder
    {
        bool HasTextFrame { get; }
        ITextFrame2 TextFrame2 { get; }
    }
}
