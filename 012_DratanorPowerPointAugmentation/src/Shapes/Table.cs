/*
 * Wraps a table shape for ITable by passing the core shape and tags synchronizer to ObjectBase.
 */
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal sealed class Table : ObjectBase, ITable
    {
        internal Table(PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer) : base(coreShape, tagsSynchronizer)
        {
        }
    }
}
