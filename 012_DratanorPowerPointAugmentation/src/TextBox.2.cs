/*
 * Part of TextBox that wraps a PowerPoint shape. The constructor builds line, fill, rotation and
 * text-frame helpers over the core shape and re-raises their line and rotation change events as
 * the text box's own. Properties delegate to these helpers. SynchronizeOverride refreshes line and
 * rotation, then re-derives the shape definition. It raises ShapeDefinitionChanged only when a
 * different definition object results.
 */
using System;
using Microsoft.Office.Interop.PowerPoint;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Reactivity;
using Dratanor.Office;
using Dratanor.PowerPoint;
using Dratanor.PowerPoint.Augmentation.Events;
using Dratanor.PowerPoint.Augmentation.Shapes;
using Dratanor.PowerPoint.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation
{
	internal partial class TextBox : ObjectBase, ITextBox
	{
		internal TextBox(
			IShapeDefinitionInternal shapeDefinition,
			IShape coreShape,
			IDispatcherGuard dispatcherGuard)
			: base(coreShape, dispatcherGuard)
		{
			_shapeDefinition = shapeDefinition ?? throw new ArgumentNullException(nameof(shapeDefinition));
			// Cached so SynchronizeOverride can detect when the shape's auto shape type changes.
			_autoShapeType = coreShape.AutoShapeType;

			_line = new LineBase(coreShape);
			_fill = new FillBase(coreShape);
			_rotation = new RotationBase(coreShape);
			_textFrame2 = new TextFrame2(coreShape);
			
			// Re-raised with this text box as sender and data, so listeners see the TextBox rather
			// than the internal LineBase.
			_listener.SubscribeStrong<IFeatureLine, DataEventArgs<IFeatureLine>>(
				_line.LineChanged,
				(_, __) => _lineChanged.Raise(this, new DataEventArgs<IFeatureLine>(this))
			);
			_listener.SubscribeStrong<IFeatureRotation, DataEventArgs<IFeatureRotation>>(
				_rotation.RotationChanged,
				(_, __) => _rotationChanged.Raise(this, new DataEventArgs<IFeatureRotation>(this))
			);
		}
		
		public PowerPointColor FillColor { get => _fill.FillColor; set => _fill.FillColor = value; }
		public bool HasTextFrame => CoreShape.HasTextFrame;
		public PowerPointLine Line { get => _line.Line; set => _line.Line = value; }
		public float Rotation { get => _rotation.Rotation; set => _rotation.Rotation = value; }
		public IShapeDefinition ShapeDefinition => _shapeDefinition;
		public ITextFrame2 TextFrame2 => _textFrame2;
		
		public IEvent<IFeatureLine, DataEventArgs<IFeatureLine>> LineChanged => _lineChanged.Get();
		public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged => _rotationChanged.Get();
		public IEvent<IFeatureShapeDefinition, EventArgs> ShapeDefinitionChanged => _shapeDefinitionChanged.Get();

		public void SetBackgroundImage(string imagePath)
		{
			var fill = CoreShape.Fill;
			// The fill is made visible and fully opaque before the picture is applied, so the
			// image shows. imagePath is passed to UserPicture unchanged.
			fill.Visible = true;
			fill.Transparency = 0f;
			fill.UserPicture(imagePath);
		}

		protected override void SynchronizeOverride()
		{
			_line.Synchronize();
			_rotation.Synchronize();
			
			var currentAutoShapeType = CoreShape.AutoShapeType;
			var syncedShape = _shapeDefinition;
			
			// After a type change, syncing starts from the definition for the new type instead of
			// the cached one.
			if (currentAutoShapeType != _autoShapeType)
			{
				_autoShapeType = currentAutoShapeType;
				syncedShape = AutoShapes.GetShapeDefinition(currentAutoShapeType);
			}

			syncedShape = syncedShape.Synchronize(CoreShape);

			// Change detection is by reference: if Synchronize returns the same instance, nothing
			// changed and no event is raised.
			if (ReferenceEquals(syncedShape, _shapeDefinition)) return;
			
			_shapeDefinition = syncedShape;
			_shapeDefinitionChanged.Raise(this, EventArgs.Empty);
		}
	}
}
