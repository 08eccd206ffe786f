/*
 * Pairs a synchronization worker with an integer repetition quota.
 */
namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal interface ICompositionItem
    {
        int RepetitionQuota { get; }
        ISynchronizationWorker Worker { get; }
    }
}
