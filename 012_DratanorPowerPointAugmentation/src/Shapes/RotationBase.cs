/*
 * Keeps a shape's rotation in a local field mirrored from the shape. It raises RotationChanged
 * whenever the value changes, whether it is set through this object or found changed on the shape
 * by Synchronize.
 */
using System;

using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Extensions;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal partial class RotationBase : IFeatureRotation
    {
        private readonly PowerPoint.IShape _coreShape;

        EventSource<IFeatureRotation, DataEventArgs<IFeatureRotation>> _rotationChanged;
        private float _rotation;

        internal RotationBase( PowerPoint.IShape coreShape )
        {
            _coreShape = coreShape ?? throw new ArgumentNullException( nameof( coreShape ) );
            _rotation = _coreShape.Rotation;
        }

        #region IRotation Members

        public float Rotation
        {
            get => _rotation;

            set
            {
                // A value within IsCloseTo tolerance of the current one is ignored, so there is no
                // write to the shape and no event.
                if( !_rotation.IsCloseTo( value ) )
                {
                    _rotation = value;
                    _coreShape.Rotation = value;
                    _rotationChanged.Raise( this, new DataEventArgs<IFeatureRotation>( this ) );
                }
            }
        }

        public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged => _rotationChanged.Get();

        #endregion

        #region Event Handling

        /// <summary>
        /// Pulls the shape's rotation into the field. The event fires only when the value differs
        /// beyond tolerance, for example when the field holds 0 and the shape now reports 90.
        /// </summary>
        internal void Synchronize()
        {
            var value = _coreShape.Rotation;

            if( !value.IsCloseTo( _rotation ) )
            {
                _rotation = value;
                _rotationChanged.Raise( this, new DataEventArgs<IFeatureRotation>( this ) );
            }
        }

        #endregion
    }
}
