/*
 * Augments a core custom layout with a synchronized shape collection, a guide collection and a
 * back link to its slide master. Name and MatchingName read and write through to the core.
 * DeepSynchronize refreshes the shapes first and the guides second.
 */
namespace Dratanor.PowerPoint.Augmentation {
    using Office;

    internal sealed class CustomLayout : ICustomLayoutInternal {
        private readonly PowerPoint.ICustomLayout _coreCustomLayout;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly GuideCollection _guides;
        private readonly ShapeCollection _shapes;
        private readonly SlideMaster _slideMaster;
        private readonly Tags.ShapeCollectionTagsSynchronizer _tagsSynchronizer;

        internal CustomLayout(
            SlideMaster slideMaster,
            PowerPoint.ICustomLayout coreCustomLayout,
            IDispatcherGuard dispatcherGuard)
        {
            _slideMaster = slideMaster;
            _coreCustomLayout = coreCustomLayout;
            _dispatcherGuard = dispatcherGuard;

            // The shapes delegate re-reads the core Shapes on each call. The Empty observable
            // emits no values, so this collection gets no timed sync signals and is refreshed only
            // through DeepSynchronize.
            _shapes = new ShapeCollection(
                coreShapes: () => _coreCustomLayout.Shapes,
                _dispatcherGuard,
                System.Reactive.Linq.Observable.Empty<long>());

            // The tags synchronizer gets an empty signal sequence as well and works over the same
            // _shapes instance that Background uses.
            _tagsSynchronizer = new Tags.ShapeCollectionTagsSynchronizer(System.Reactive.Linq.Observable.Empty<long>(), _shapes);

            // The lambda captures the constructor parameter, which refers to the same core layout
            // as the field.
            _guides = new GuideCollection(
                () => coreCustomLayout.Guides);
        }

        PowerPoint.ICustomLayout ICustomLayoutInternal.CoreCustomLayout => _coreCustomLayout;

        ISlideMaster ICustomLayout.SlideMaster => _slideMaster;

        ISlideMasterInternal ICustomLayoutInternal.SlideMaster => _slideMaster;

        /// <summary>
        /// A new ShapeRange is built on each read, but it shares this layout's shape collection and
        /// tags synchronizer.
        /// </summary>
        public IShapeRange Background => new ShapeRange(_coreCustomLayout.Background, _shapes, _tagsSynchronizer);

        public IGuideCollection Guides => _guides;

        public float Height => _coreCustomLayout.Height;

        public string MatchingName {
            get => _coreCustomLayout.MatchingName;

            set => _coreCustomLayout.MatchingName = value;
        }

        public string Name {
            get => _coreCustomLayout.Name;

            set => _coreCustomLayout.Name = value;
        }

        public IObjectCollection Shapes => _shapes;

        internal SlideMaster SlideMaster => _slideMaster;

        public float Width => _coreCustomLayout.Width;

        /// <summary>
        /// Shapes are synchronized before guides. Each collection refreshes itself from the core.
        /// </summary>
        public void DeepSynchronize() {
            _shapes.DeepSynchronize();
            _guides.DeepSynchronize();
        }
    }
}
