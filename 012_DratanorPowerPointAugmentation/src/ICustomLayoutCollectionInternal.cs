/*
 * Internal collection operations: map a core layout to its augmented wrapper, and synchronize the
 * whole collection or check one layout.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal interface ICustomLayoutCollectionInternal : ICustomLayoutCollection
    {
        void CheckSynchronize(ICustomLayoutInternal customLayout);
        ICustomLayoutInternal GetAugmented(Dratanor.PowerPoint.ICustomLayout customLayout);
        void Synchronize();
    }
}
