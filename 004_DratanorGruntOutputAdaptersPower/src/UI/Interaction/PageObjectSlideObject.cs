using System;
using Dratanor.Events;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using System.Windows;
using X = System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// A page object on the slide: the shape that shows it, with the binder that renders it.
    /// Page objects are not rotated, so their outline is their upright bounds.
    /// </summary>
    public sealed class PageObjectSlideObject : ISlideObject
    {
        private EventListener _listener;
        private EventSource<ISlideObject, EventArgs> _boundsChanged;
        private EventSource<ISlideObject, EventArgs> _zOrderChanged;

        public PageObjectSlideObject(IPageObjectBinder pageObjectBinder, IObject shape)
        {
            PageObjectBinder = pageObjectBinder ?? throw new ArgumentNullException(nameof(pageObjectBinder));
            Shape = shape ?? throw new ArgumentNullException(nameof(shape));

            _listener.SubscribeWeak<IFeatureBounds, DataEventArgs<IFeatureBounds>>(Shape.Moved, (s, e) => _boundsChanged.Raise(this, EventArgs.Empty));
            _listener.SubscribeWeak<IFeatureBounds, DataEventArgs<IFeatureBounds>>(Shape.SizeChanged, (s, e) => _boundsChanged.Raise(this, EventArgs.Empty));
            _listener.SubscribeWeak<IFeatureZOrder, DataEventArgs<IFeatureZOrder>>(Shape.ShapeZOrderChanged, (s, e) => _zOrderChanged.Raise(this, EventArgs.Empty));
        }

        public Rect BoundingBox => new Rect(Shape.Left, Shape.Top, Shape.Width, Shape.Height);

        public X.Geometry Geometry => new X.RectangleGeometry(BoundingBox);

        /// <summary>
        /// The binder follows the page object when a tag change gives it another key.
        /// </summary>
        public PageObjectKey Key => PageObjectBinder.PageObjectKey;

        public IPageObjectBinder PageObjectBinder { get; }

        public ObjectSelectionState SelectionState { get; internal set; }

        public IObject Shape { get; }

        public X.Matrix Transform => X.Matrix.Identity;

        public int ZOrder => Shape.ZOrderPosition;

        public IEvent<ISlideObject, EventArgs> BoundsChanged => _boundsChanged.Get();

        public IEvent<ISlideObject, EventArgs> ZOrderChanged => _zOrderChanged.Get();
    }
}
