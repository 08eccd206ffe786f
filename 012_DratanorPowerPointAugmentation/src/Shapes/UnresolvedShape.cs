/*
 * Presents a core shape as an inert object: only Id is read from the core shape, while every
 * bound, flip, rotation, visibility and z-order getter returns a fixed value and every setter
 * ignores its input. Because nothing can change, its events are exposed for subscription but have
 * nothing to report.
 */
using System;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Events;
using Dratanor.PowerPoint;
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal partial class UnresolvedShape : IObject, IFeatureBounds, IFeatureFlip, IFeatureZOrder
    {
        private EventSource<IFeatureFlip, DataEventArgs<IFeatureFlip>> _flipChanged;
        private EventSource<IFeatureBounds, DataEventArgs<IFeatureBounds>> _moved;
        private EventSource<IFeatureRotation, DataEventArgs<IFeatureRotation>> _rotationChanged;
        private EventSource<IFeatureBounds, DataEventArgs<IFeatureBounds>> _sizeChanged;
        private EventSource<IFeatureZOrder, DataEventArgs<IFeatureZOrder>> _zOrderChanged;
        public UnresolvedShape(PowerPoint.IShape coreShape)
        {
            _coreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));
        }

        /// <summary>
        /// The wrapped core shape is exposed unchanged, so callers can still reach the real shape
        /// behind the inert values.
        /// </summary>
        public PowerPoint.IShape CoreShape => _coreShape;

        public bool HasTextFrame => false;

        public float Height
        {
            get => 0;
            set { }
        }

        public bool HorizontalFlip => false;

        public int Id => _coreShape.Id;

        public float Left
        {
            get => 0;
            set { }
        }

        /// <summary>
        /// The name is always the literal Unresolved, whatever the core shape is called, and
        /// renaming has no effect.
        /// </summary>
        public string Name
        {
            get => "Unresolved";
            set { }
        }

        public float Rotation
        {
            get => 0;
            set { }
        }

        public float Top
        {
            get => 0;
            set { }
        }

        public bool VerticalFlip => false;

        public bool Visible
        {
            get => false;
            set { }
        }

        public float Width
        {
            get => 0;
            set { }
        }

        public int ZOrderPosition
        {
            get => 0;
            set { }
        }

        /// <summary>
        /// Since none of the values above can change, nothing here raises these events; subscribing
        /// is harmless but yields no notifications.
        /// </summary>
        public IEvent<IFeatureFlip, DataEventArgs<IFeatureFlip>> FlipChanged => _flipChanged.Get();

        public IEvent<IFeatureBounds, DataEventArgs<IFeatureBounds>> Moved => _moved.Get();

        public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged =>
            _rotationChanged.Get();

        public IEvent<IFeatureZOrder, DataEventArgs<IFeatureZOrder>> ShapeZOrderChanged => _zOrderChanged.Get();

        public IEvent<IFeatureBounds, DataEventArgs<IFeatureBounds>> SizeChanged => _sizeChanged.Get();

        /// <summary>
        /// Delete, ForceSynchronize, SetPosition and SetSize are no-ops, so calls on this object
        /// leave the core shape untouched.
        /// </summary>
        public void Delete()
        {
        }

        public void ForceSynchronize()
        {
        }

        public void SetPosition(float left, float top)
        {
        }

        public void SetSize(float width, float height)
        {
        }
    }
}
