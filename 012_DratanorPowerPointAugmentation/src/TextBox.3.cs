/*
 * Wraps a core PowerPoint shape as a text box, passing line, fill, rotation and text frame access
 * to helper objects built from that same shape. Line and rotation changes reported by the helpers
 * are re-raised with the text box itself as sender and data. Synchronization first refreshes the
 * line and rotation helpers, then rechecks the shape definition against the core shape and raises
 * ShapeDefinitionChanged when it is replaced.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.PowerPoint.Augmentation.Shapes;
using Dratanor.PowerPoint.Augmentation.Types;
using System;
using ALine = Dratanor.PowerPoint.Augmentation.Shapes.LineBase;
using APFill = Dratanor.PowerPoint.Augmentation.Shapes.FillBase;
using ARotation = Dratanor.PowerPoint.Augmentation.Shapes.RotationBase;

namespace Dratanor.PowerPoint.Augmentation
{
	internal partial class TextBox : ObjectBase, ITextBox
	{
		internal TextBox( IShapeDefinitionInternal shapeDefinition, Dratanor.PowerPoint.IShape coreShape, IDispatcherGuard dispatcherGuard )
			: base( coreShape, dispatcherGuard )
		{
			_shapeDefinition = shapeDefinition ?? throw new ArgumentNullException( nameof( shapeDefinition ) );
			// The auto shape type is cached at construction so SynchronizeOverride can tell when
			// the core shape's type has changed since then.
			_autoShapeType = coreShape.AutoShapeType;

			_line = new ALine( coreShape );
			_fill = new APFill( coreShape );
			_rotation = new ARotation( coreShape );
			_textFrame2 = new TextFrame2( coreShape );

			// Only the line and rotation helpers are relayed; fill and text frame changes raise no
			// event from this class.
			_listener.SubscribeStrong<IFeatureLine, DataEventArgs<IFeatureLine>>( _line.LineChanged, OnLineChanged );
			_listener.SubscribeStrong<IFeatureRotation, DataEventArgs<IFeatureRotation>>( _rotation.RotationChanged, OnRotationChanged );
		}

		public PowerPointColor FillColor
		{
			get { return _fill.FillColor; }
			set { _fill.FillColor = value; }
		}
		public bool HasTextFrame
		{
			get { return CoreShape.HasTextFrame; }
		}
		public PowerPointLine Line
		{
			get { return _line.Line; }
			set { _line.Line = value; }
		}
		public float Rotation
		{
			get { return _rotation.Rotation; }
			set { _rotation.Rotation = value; }
		}
		public IShapeDefinition ShapeDefinition
		{
			get { return _shapeDefinition; }
		}
		public ITextFrame2 TextFrame2
		{
			get { return _textFrame2; }
		}

		public IEvent<IFeatureLine, DataEventArgs<IFeatureLine>> LineChanged
		{
			get { return _lineChanged.Get(); }
		}
		public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged
		{
			get { return _rotationChanged.Get(); }
		}
		public IEvent<IFeatureShapeDefinition, EventArgs> ShapeDefinitionChanged
		{
			get { return _shapeDefinitionChanged.Get(); }
		}

		public void SetBackgroundImage( string imagePath )
		{
			var fill = CoreShape.Fill;
			// Visibility and zero transparency are set before loading the picture, so the image
			// shows fully opaque.
			fill.Visible = true;
			fill.Transparency = 0;
			fill.UserPicture( imagePath );
		}

		protected override void SynchronizeOverride()
		{
			_line.Synchronize();
			_rotation.Synchronize();

			var currentAutoShapeType = CoreShape.AutoShapeType;
			var shapeDefinition = _shapeDefinition;
			// On a type change, the old definition is dropped and the registered definition for
			// the new type is used instead.
			if( currentAutoShapeType != _autoShapeType )
			{
				_autoShapeType = currentAutoShapeType;
				shapeDefinition = AutoShapes.GetShapeDefinition( currentAutoShapeType );
			}

			shapeDefinition = shapeDefinition.Synchronize( CoreShape );
			// The comparison is by reference, so a new but equal definition from Synchronize still
			// counts as a change and raises the event.
			if( ReferenceEquals( shapeDefinition, _shapeDefinition ) == false )
			{
				_shapeDefinition = shapeDefinition;
				_shapeDefinitionChanged.Raise( this, EventArgs.Empty );
			}
		}

		private void OnLineChanged(IFeatureLine sender, DataEventArgs<IFeatureLine> __)
		{
			// The helper's sender is ignored; listeners always receive this text box as sender and
			// data.
			_lineChanged.Raise(this, new DataEventArgs<IFeatureLine>(this));
		}

		private void OnRotationChanged(IFeatureRotation sender, DataEventArgs<IFeatureRotation> __)
		{
			_rotationChanged.Raise(this, new DataEventArgs<IFeatureRotation>(this));
		}

	}
}
