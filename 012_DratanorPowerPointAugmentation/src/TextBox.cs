/*
 * Wraps a PowerPoint text box shape, adding fill, line, rotation, text frame and shape-definition
 * features on top of ObjectBase. Fill and line wrappers are created on first access, rotation and
 * text frame at construction. Synchronization refreshes the wrappers from the core shape and swaps
 * the shape definition when the core shape type changes or the definition's own synchronization
 * returns another instance, then raises ShapeDefinitionChanged.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.PowerPoint.Augmentation.Shapes;
using Dratanor.PowerPoint.Augmentation.Tags;
using System;

namespace Dratanor.PowerPoint.Augmentation
{
    internal class TextBox :
        ObjectBase,
        ITextBox
    {
        #region Private Data Members

        private readonly Lazy<FillFormat> _fillFormat;
        private readonly Lazy<LineFormat> _lineFormat;
        private readonly RotationBase _rotation;
        private readonly TextFrame2 _textFrame2;

        /// <summary>
        /// Last auto shape type seen; compared against the core shape on each synchronization to
        /// detect a type change.
        /// </summary>
        private AutoShapeType _autoShapeType;
        private EventListener _listener;
        private EventSource<IFeatureRotation, DataEventArgs<IFeatureRotation>> _rotationChanged;
        private EventSource<IFeatureShapeDefinition, EventArgs> _shapeDefinitionChanged;
        private IShapeDefinitionInternal _shapeDefinition;

        #endregion Private Data Members

        #region Constructors

        internal TextBox(
            IShapeDefinitionInternal shapeDefinition,
            PowerPoint.IShape coreShape,
            ITagsSynchronizer tagsSynchronizer) : base(coreShape, tagsSynchronizer)
        {
            // Get the shape definition.
            _shapeDefinition = shapeDefinition ?? throw new ArgumentNullException(nameof(shapeDefinition));
            // Captured at construction, so the first synchronization picks a new definition only
            // if the type changed since then.
            _autoShapeType = coreShape.AutoShapeType;

            _fillFormat = new Lazy<FillFormat>(() => new FillFormat(coreShape.FillFormat));
            _lineFormat = new Lazy<LineFormat>(() => new LineFormat(coreShape.LineFormat));
            _rotation = new RotationBase(coreShape);
            _textFrame2 = new TextFrame2(coreShape);

            // Subscribe to rotation changes.
            _listener.SubscribeStrong<IFeatureRotation, DataEventArgs<IFeatureRotation>>(
                _rotation.RotationChanged,
                (_, __) =>
                {
                    // Rotation changes from the rotation wrapper are re-raised with this text box
                    // as both sender and event data.
                    _rotationChanged.Raise(this, new DataEventArgs<IFeatureRotation>(this));
                });
        }

        #endregion Constructors

        #region IAutoShape Implementation

        public IFillFormat FillFormat => _fillFormat.Value;

        /// <summary>
        /// Read from the core shape on every access, not cached.
        /// </summary>
        public bool HasTextFrame => this.CoreShape.HasTextFrame;

        public ILineFormat LineFormat => _lineFormat.Value;

        public float Rotation
        {
            get => _rotation.Rotation;
            set => _rotation.Rotation = value;
        }

        public IShapeDefinition ShapeDefinition => _shapeDefinition;

        public ITextFrame2 TextFrame2 => _textFrame2;

        public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged => _rotationChanged.Get();

        public IEvent<IFeatureShapeDefinition, EventArgs> ShapeDefinitionChanged => _shapeDefinitionChanged.Get();

        public void SetBackgroundImage(string imagePath)
        {
            // Creates the fill wrapper if it does not exist yet.
            _fillFormat.Value.SetBackgroundImage(imagePath);
        }

        #endregion IAutoShape Implementation

        #region Internal Methods and Functions

        protected override void SynchronizeOverride()
        {
            // Synchronize from the core object.
            // Synchronize only existing wrappers.
            if (_lineFormat.IsValueCreated)
            {
                _lineFormat.Value.Synchronize();
            }

            _rotation.Synchronize();

            // Get the shape type.
            AutoShapeType currentShapeType = this.CoreShape.AutoShapeType;

            // Get the shape definition.
            IShapeDefinitionInternal currentShapeDefinition = _shapeDefinition;

            // Check if the current shape is different from the previously known shape,
            // i.e. the user manually changed the shape type in the application by using the
            // Shape -> Change shape command.
            if (currentShapeType != _autoShapeType)
            {
                _autoShapeType = currentShapeType;
                // A type change replaces the current definition with the one looked up for the new
                // type, which is then synchronized like any other.
                currentShapeDefinition = AutoShapes.GetShapeDefinition(currentShapeType);
            }

            // Synchronize the shape.
            var newShapeDefinition = currentShapeDefinition.Synchronize(this.CoreShape);

            // Check if the shape definition instance changed.
            if (newShapeDefinition == _shapeDefinition)
                return;

            // Swap the shape definition.
            _shapeDefinition = newShapeDefinition;
            // Raised only when the definition instance differs by reference; a definition whose
            // Synchronize returns itself raises nothing.
            _shapeDefinitionChanged.Raise(this, EventArgs.Empty);
        }

        #endregion Internal Methods and Functions
    }
}
