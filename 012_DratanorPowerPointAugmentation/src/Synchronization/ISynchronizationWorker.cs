/*
 * A worker performs one synchronization step per Tick for an application window and returns a tick
 * result.
 */
namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal interface ISynchronizationWorker
    {
        SynchronizationTickResult Tick(IApplicationWindowInternal window);
    }
}
