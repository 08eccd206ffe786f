/*
 * Internal layout view exposing the wrapped core layout, an internal slide master and a deep
 * synchronization step.
 */
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation
{
    internal interface ICustomLayoutInternal : ICustomLayout
    {
        Dratanor.PowerPoint.ICustomLayout CoreCustomLayout { get; }
        ISlideMasterInternal SlideMaster { get; }
        void DeepSynchronize();
    }
}
