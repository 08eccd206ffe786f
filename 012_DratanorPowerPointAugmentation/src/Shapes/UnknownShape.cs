/*
 * Wraps a shape of unrecognised kind for IUnknownShape by passing the core shape and tags
 * synchronizer to ObjectBase.
 */
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal class UnknownShape : ObjectBase, IUnknownShape
    {
        internal UnknownShape(PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer) : base(coreShape, tagsSynchronizer)
        {
        }
    }
}
