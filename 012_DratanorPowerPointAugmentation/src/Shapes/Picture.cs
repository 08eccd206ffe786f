/*
 * Wraps a picture shape and exposes its line format, rotation and text frame flag. The line format
 * wrapper is created on first access. Rotation lives in a helper over the same shape, whose change
 * events are re-raised as this object's RotationChanged. Synchronizing refreshes the line format
 * only if it was already built, then pulls rotation from the shape, which may raise
 * RotationChanged.
 */
using System;

using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal class Picture : ObjectBase, IPicture
    {
        readonly Lazy<FillFormat> _fill;
        readonly Lazy<LineFormat> _lineFormat;
        readonly RotationBase _rotation;
        EventSource<IFeatureLine, DataEventArgs<IFeatureLine>> _lineChanged;
        EventListener _listener;
        EventSource<IFeatureRotation, DataEventArgs<IFeatureRotation>> _rotationChanged;

        internal Picture( PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer )
            : base( coreShape, tagsSynchronizer )
        {
            _lineFormat = new Lazy<LineFormat>( () => new LineFormat( coreShape.LineFormat ) );
            _fill = new Lazy<FillFormat>( () => new FillFormat( coreShape.FillFormat ) );
            _rotation = new RotationBase( coreShape );

            // The forwarded event carries this picture as its data, not the rotation helper.
            _listener.SubscribeStrong( _rotation.RotationChanged,
                ( _, __ ) => _rotationChanged.Raise( this, new DataEventArgs<IFeatureRotation>( this ) ) );
        }

        #region IPicture Members

        /// <summary>
        /// Read live from the shape each time, not cached.
        /// </summary>
        public bool HasTextFrame => CoreShape.HasTextFrame;

        public ILineFormat LineFormat => _lineFormat.Value;

        public float Rotation
        {
            get => _rotation.Rotation;
            set => _rotation.Rotation = value;
        }

        #endregion

        #region IFeatureLine Members

        public IEvent<IFeatureLine, DataEventArgs<IFeatureLine>> LineChanged => _lineChanged.Get();

        #endregion

        #region IFeatureRotation Members

        public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged => _rotationChanged.Get();

        #endregion

        protected override void SynchronizeOverride()
        {
            if( _lineFormat.IsValueCreated )
            {
                _lineFormat.Value.Synchronize();
            }

            _rotation.Synchronize();
        }
    }
}
