using System;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;

namespace Dratanor.PowerPoint.Augmentation
{
    internal partial class TextBox : ObjectBase, ITextBox
    {
        /// <summary>
        /// Takes the initial shape kind from the core shape so that SynchronizeOverride can later
        /// detect a change of AutoShapeType.
        /// </summary>
        internal TextBox(
            IShapeDefinitionInternal shapeDefinition,
            IShape coreShape,
            IDispatcherGuard dispatcherGuard)
            : base(coreShape, dispatcherGuard)
        {
            _shapeDefinition = shapeDefinition ?? throw new ArgumentNullException("shapeDefinition");

            _autoShapeType = coreShape.AutoShapeType;
            _line = new Shapes.LineBase(coreShape);
            _fill = new Shapes.FillBase(coreShape);
            _rotation = new Shapes.RotationBase(coreShape);
            _textFrame2 = new TextFrame2(coreShape);

            // Line and rotation changes are re-raised with this text box as the sender; fill and
            // text frame raise no events here.
            _listener
                .SubscribeStrong<IFeatureLine, DataEventArgs<IFeatureLine>>(
                    _line.LineChanged,
                    OnLineChanged);

            _listener
                .SubscribeStrong<IFeatureRotation, DataEventArgs<IFeatureRotation>>(
                    _rotation.RotationChanged,
                    OnRotationChanged);
        }

        public Types.PowerPointColor FillColor
        {
            get => _fill.FillColor;
            set => _fill.FillColor = value;
        }

        public new bool HasTextFrame => CoreShape.HasTextFrame;

        public PowerPointLine Line
        {
            get => _line.Line;
            set => _line.Line = value;
        }

        // The fidelity of rotation units is not significant, but do note that PowerPoint measures
        // rotation in degrees, but does not appear to be particularly precise. For example, when
        // you set the rotation in the Format Shape dialog to 85.98 degrees, when that dialog is
        // subsequently reopened, the degrees shown are 85.9. If this type were to make such a
        // set to a shape with its rotation already set to 85.98 degrees, it could not be sure that
        // the truncating of the degrees was because of imprecision in PowerPoints measurement,
        // or whether someone else had made an imprecise set. It would be imprecise in its handling
        // of such circumstances and only fix those rotations that are a direct transform away from
        // zero.

        public float Rotation
        {
            get => _rotation.Rotation;
            set => _rotation.Rotation = value;
        }

        public IShapeDefinition ShapeDefinition => _shapeDefinition;

        public ITextFrame2 TextFrame2 => _textFrame2;

        public IEvent<IFeatureLine, DataEventArgs<IFeatureLine>> LineChanged =>
            _lineChanged.Get();

        public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged =>
            _rotationChanged.Get();

        public IEvent<IFeatureShapeDefinition, EventArgs> ShapeDefinitionChanged => _shapeDefinitionChanged.Get();

        /// <summary>
        /// Visible is set and Transparency cleared before the picture is applied, so the picture
        /// shows fully even when the fill was hidden or see-through.
        /// </summary>
        public void SetBackgroundImage(string imagePath)
        {
            var fillFormat = CoreShape.Fill;
            fillFormat.Visible = true;
            fillFormat.Transparency = 0;
            fillFormat.UserPicture(imagePath);
        }

        /// <summary>
        /// Line and rotation are synchronized first, so their change events fire before any shape
        /// definition change.
        /// </summary>
        protected override void SynchronizeOverride()
        {
            _line.Synchronize();
            _rotation.Synchronize();
            {
                var autoShapeType = CoreShape.AutoShapeType;
                var shapeDefinition = _shapeDefinition;
                // A new definition is looked up only when the kind changed; otherwise the current
                // one is refreshed from the shape.
                if (autoShapeType != _autoShapeType) // ShapeDefinition has changed
                {
                    _autoShapeType = autoShapeType;
                    shapeDefinition = Shapes.AutoShapes.GetShapeDefinition(autoShapeType);
                }
                // Synchronize may return the same instance; the reference comparison below treats
                // that as no change, so the event is raised only for a new instance.
                shapeDefinition = shapeDefinition.Synchronize(CoreShape);
                if (shapeDefinition == _shapeDefinition)
                    return;

                // The new definition is stored before the event is raised, so handlers reading
                // ShapeDefinition see the new value.
                _shapeDefinition = shapeDefinition;
                _shapeDefinitionChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnLineChanged(IFeatureLine sender, DataEventArgs<IFeatureLine> e)
        {
            _lineChanged.Raise(this, new DataEventArgs<IFeatureLine>(this));
        }

        private void OnRotationChanged(IFeatureRotation sender, DataEventArgs<IFeatureRotation> e)
        {
            _rotationChanged.Raise(this, new DataEventArgs<IFeatureRotation>(this));
        }
    }
}
