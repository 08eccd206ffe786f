namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    /// <summary>
    /// A synchronization worker with how many times it runs in one round of the composition.
    /// </summary>
    internal sealed class CompositionItem : ICompositionItem
    {
        public CompositionItem(ISynchronizationWorker worker, int repetitionQuota)
        {
            Worker = worker;
            RepetitionQuota = repetitionQuota;
        }

        public int RepetitionQuota { get; }

        public ISynchronizationWorker Worker { get; }
    }
}
