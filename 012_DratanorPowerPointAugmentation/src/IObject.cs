/*
 * Base slide-object contract: id, name, tags and visibility, plus bounds, flip and z-order, with
 * positioning, sizing and a forced resync.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IObject : IFeatureBounds, IFeatureFlip, IFeatureZOrder
    {
        int Id { get; }
        string Name { get; set; }
        ITags Tags { get; }
        bool Visible { get; set; }

        /// <summary>
        /// Every call to Delete compiles with an obsolete-member warning.
        /// </summary>
        [System.Obsolete("Use IObjectCollection.Remove instead")]
        void Delete();

        void ForceSynchronize();
        void SetPosition(float left, float top);
        void SetSize(float width, float height);
    }
}
