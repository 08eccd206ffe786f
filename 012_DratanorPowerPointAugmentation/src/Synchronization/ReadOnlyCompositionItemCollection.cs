/*
 * Composition used for ReadOnlyRecommended, Final and ReadOnly presentations. Only the document
 * window and the editable state are synchronized, so slide, shape, guide and tag workers do not
 * run. Each instance creates its own two workers.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class ReadOnlyCompositionItemCollection : ICompositionItemCollection
    {
        private readonly ImmutableArray<ICompositionItem> _compositionItems;

        #region Public Constructors

        public ReadOnlyCompositionItemCollection()
        {
            _compositionItems = new ICompositionItem[]
            {
                new CompositionItem(new DocumentWindowSynchronizationWorker(), 1),
                new CompositionItem(new PresentationSynchronizeEditableState(), 1),
            }.ToImmutableArray();
        }

        #endregion Public Constructors

        #region Public Properties

        public ImmutableArray<ICompositionItem> CompositionItems => _compositionItems;

        #endregion Public Properties
    }
}
