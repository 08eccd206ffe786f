/*
 * Internal master view that adds internal-typed layouts, a deep resync, a color-scheme hook and a
 * theme resync.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal interface ISlideMasterInternal : ISlideMaster
    {
        ICustomLayoutCollectionInternal CustomLayouts { get; }
        void DeepSynchronize();
        void OnColorSchemeChanged();
        void SynchronizeTheme();
    }
}
