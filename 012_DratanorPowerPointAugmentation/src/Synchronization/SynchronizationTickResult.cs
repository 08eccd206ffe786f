/*
 * Carries how many ticks a worker needs for a full cycle; CompositionStrategy caps the worker's
 * repetitions by it. None is 0 and Single is 1, and the default struct value equals None.
 */
namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal struct SynchronizationTickResult
    {
        #region Public Properties

        public static SynchronizationTickResult None => new SynchronizationTickResult(0);

        public static SynchronizationTickResult Single => new SynchronizationTickResult(1);

        public int FullCycleCount { get; }

        #endregion Public Properties

        public SynchronizationTickResult(int fullCycleCount)
        {
            FullCycleCount = fullCycleCount;
        }
    }
}
