/*
 * Tracks a placeholder's rectangle and reports when it really changes. The constructor takes a
 * snapshot of left, top, width and height and subscribes weakly to the Moved and SizeChanged
 * events. It keeps both subscription tokens in one composite, so Dispose drops the two
 * subscriptions together. Both event handlers call one shared recompute, which raises
 * BoundsChanged with the old and new rectangles.
 */
using System;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    internal sealed class PlaceholderBinder : IDisposable
    {
        private readonly CompositeEventSubscriptionToken _eventSubscriptionTokens = new CompositeEventSubscriptionToken();
        private readonly IPlaceholder _placeholder;
        private EventSource<PlaceholderBinder, DataChangedEventArgs<Rectangle>> _boundsChanged;
        private Rectangle _bounds;
        private EventListener _listener;

        public PlaceholderBinder(IPlaceholder placeholder)
        {
            _placeholder = placeholder ?? throw new ArgumentNullException(nameof(placeholder));
            // The snapshot is the baseline for the first comparison, so a change is reported only
            // once it differs from the bounds at construction.
            _bounds = new Rectangle(placeholder.Left, placeholder.Top, placeholder.Width, placeholder.Height);

            var movedSubscriptionToken = _listener.SubscribeWeak<IFeatureBounds, DataEventArgs<IFeatureBounds>>(placeholder.Moved, PlaceholderOnMoved);
            var sizeChangedSubscriptionToken = _listener.SubscribeWeak<IFeatureBounds, DataEventArgs<IFeatureBounds>>(placeholder.SizeChanged, PlaceholderSizeChanged);

            _eventSubscriptionTokens.Add(movedSubscriptionToken);
            _eventSubscriptionTokens.Add(sizeChangedSubscriptionToken);
        }

        public Rectangle Bounds => _bounds;
        public IPlaceholder Placeholder => _placeholder;
        public IEvent<PlaceholderBinder, DataChangedEventArgs<Rectangle>> BoundsChanged => _boundsChanged.Get();

        private void PlaceholderBoundsChanged()
        {
            var newBounds = new Rectangle(_placeholder.Left, _placeholder.Top, _placeholder.Width, _placeholder.Height);
            // Near-equal rectangles are ignored without updating _bounds, so several tiny moves
            // can add up until they pass the tolerance; the event then reports the last raised
            // bounds as the old value.
            if (newBounds.IsCloseTo(_bounds))
                return;
            
            var oldBounds = _bounds;
            // The cache is replaced before raising, so a handler that reads Bounds sees the new
            // rectangle.
            _bounds = newBounds;
            _boundsChanged.Raise(this, new DataChangedEventArgs<Rectangle>(oldBounds, _bounds));
        }

        private void PlaceholderOnMoved(IFeatureBounds sender, DataEventArgs<IFeatureBounds> args)
        {
            PlaceholderBoundsChanged();
        }

        private void PlaceholderSizeChanged(IFeatureBounds sender, DataEventArgs<IFeatureBounds> args)
        {
            PlaceholderBoundsChanged();
        }

        #region IDisposable

        public void Dispose()
        {
            _eventSubscriptionTokens.Dispose();
        }

        #endregion
    }
}
