/*
 * Wraps a line or connector shape and tracks which line definition (straight line, straight elbow
 * or curved elbow) matches the shape's connector type and drag adjustment. Rotation, effects and
 * connector format are handled by helpers over the same shape, and the rotation helper's events
 * are re-raised as this object's RotationChanged. Synchronizing pulls line format, rotation and
 * definition from the shape, and raises LineDefinitionChanged only when that yields a different
 * definition object.
 */
using System;

using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal class Line : ObjectBase, ILine
    {
        readonly ConnectorFormat _connectorFormat;
        readonly EffectBase _effect;
        readonly Lazy<LineFormat> _lineFormat;
        readonly RotationBase _rotation;
        Office.ConnectorType _connectorType;
        EventSource<ILine, EventArgs> _lineDefinitionChanged;
        ILineDefinitionInternal _lineDefinition;
        EventListener _listener;
        EventSource<IFeatureRotation, DataEventArgs<IFeatureRotation>> _rotationChanged;

        internal Line( ILineDefinitionInternal lineDefinition, PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer )
            : base( coreShape, tagsSynchronizer )
        {
            _lineDefinition = lineDefinition ?? throw new ArgumentNullException( nameof( lineDefinition ) );
            // Recorded so that SynchronizeOverride can tell when the shape switches connector
            // type.
            _connectorType = CoreShape.ConnectorFormat.Type;
            _lineFormat = new Lazy<LineFormat>( () => new LineFormat( coreShape.LineFormat ) );
            _rotation = new RotationBase( coreShape );
            _effect = new EffectBase( coreShape );
            _connectorFormat = new ConnectorFormat( coreShape );

            _listener.SubscribeStrong( _rotation.RotationChanged,
                ( _, __ ) => _rotationChanged.Raise( this, new DataEventArgs<IFeatureRotation>( this ) ) );
        }

        #region Public Properties

        public ConnectorFormat ConnectorFormat => _connectorFormat;

        public Effect Effect
        {
            get => _effect.Effect;
            set => _effect.Effect = value;
        }

        public ILineDefinition LineDefinition => _lineDefinition;

        public ILineFormat LineFormat => _lineFormat.Value;

        public float Rotation
        {
            get => _rotation.Rotation;
            set => _rotation.Rotation = value;
        }

        #endregion

        #region ILine Members

        public IEvent<ILine, EventArgs> LineDefinitionChanged => _lineDefinitionChanged.Get();

        public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged => _rotationChanged.Get();

        public void Reset()
        {
            // Assigning through the Effect setter writes all five parts of Effect.None to the
            // shape.
            Effect = Effect.None;
        }

        #endregion

        #region IFeature Members

        public void SetAsDefault()
        {
            CoreShape.SetShapesDefaultProperties();
        }

        #endregion

        protected override void SynchronizeOverride()
        {
            // Synchronized only if already built, so no wrapper is created just to sync it.
            if( _lineFormat.IsValueCreated )
            {
                _lineFormat.Value.Synchronize();
            }

            _rotation.Synchronize();

            var connectorType = CoreShape.ConnectorFormat.Type;
            var lineDefinition = _lineDefinition;

            // On a type change the current definition is dropped and a fresh one for the new type
            // is used; Lines.GetLineDefinition throws NotSupportedException for any other type.
            if( connectorType != _connectorType )
            {
                _connectorType = connectorType;
                lineDefinition = Lines.GetLineDefinition( connectorType );
            }

            lineDefinition = lineDefinition.Synchronize( CoreShape );

            // Definitions return themselves from Synchronize when nothing changed, so reference
            // equality means no change and the event is skipped. After a type change the new
            // instance always differs, so the event fires.
            if( lineDefinition == _lineDefinition )
            {
                return;
            }

            _lineDefinition = lineDefinition;
            _lineDefinitionChanged.Raise( this, EventArgs.Empty );
        }
    }
}
