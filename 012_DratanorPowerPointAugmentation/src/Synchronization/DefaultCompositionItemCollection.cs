/*
 * Full composition for editable presentations: nine workers that CompositionStrategy runs in this
 * array order, wrapping after the guide worker. Window-level and collection-level workers come
 * before the slide, shape, tag and guide workers. Each instance builds fresh workers, so stateful
 * ones such as GuideWorker start over.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class DefaultCompositionItemCollection : ICompositionItemCollection
    {
        private readonly ImmutableArray<ICompositionItem> _compositionItems;

        #region Public Constructors

        public DefaultCompositionItemCollection()
        {
            // Order matters: each tick runs one item, so one full pass takes at least nine ticks.
            _compositionItems = new ICompositionItem[]
            {
                new CompositionItem( new DocumentWindowSynchronizationWorker(), 1 ),
                new CompositionItem( new PresentationSlideCollectionWorker(), 1 ),
                new CompositionItem( new PresentationGuideCollectionWorker(), 1 ),
                new CompositionItem( new ActiveSlideShapeCollectionWorker(), 1 ),
                new CompositionItem( new ActiveSlideCustomLayoutWorker(), 1 ),
                new CompositionItem( new SelectedShapeWorker(), 5 ),
                new CompositionItem( new UnselectedShapeWorker(), 2 ),
                new CompositionItem( new ObservedTagsWorker(), 1 ),
                new CompositionItem( new GuideWorker(), 1 )
            }.ToImmutableArray();
        }

        #endregion Public Constructors

        #region Public Properties

        public ImmutableArray<ICompositionItem> CompositionItems => _compositionItems;

        #endregion Public Properties
    }
}
