/*
 * Forwards freeform node additions to a core builder. When the shape is finished, it registers the
 * core shape in the shape collection passed in, so the returned augmented shape belongs to that
 * collection.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint;


#pragma warning disable 1591


namespace Dratanor.PowerPoint.Augmentation
{
    sealed partial class FreeFormBuilder : IFreeFormBuilder
    {
        private PowerPoint.IFreeFormBuilder _coreBuilder;
        private readonly SyncedCollection<PowerPoint.IShape, IObject> _collection;

        public FreeFormBuilder(PowerPoint.IFreeFormBuilder coreBuilder, SyncedCollection<PowerPoint.IShape, IObject> collection)
        {
            _coreBuilder = coreBuilder;
            _collection = collection;
        }
        
        public void AddNode(float x, float y)
        {
            _coreBuilder.AddNode(x, y);
        }

        public IShape ConvertToShape()
        {
            // The cast assumes the wrapper made for the converted freeform implements IShape; if
            // it does not, an InvalidCastException is thrown.
            return (IShape)_collection.AddExplicit(_coreBuilder.ConvertToShape());
        }

        public void Dispose()
        {
            _coreBuilder.Dispose();
        }
    }
}
