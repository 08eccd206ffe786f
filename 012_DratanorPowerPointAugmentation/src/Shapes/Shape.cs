/*
 * Wraps a core shape with augmented features: lazily created fill and line formats, rotation,
 * effect and text frame helpers, and a shape definition that follows the core AutoShapeType.
 * SynchronizeOverride is where polled changes are detected: it refreshes the line format (only
 * once created) and rotation, then swaps or re-synchronizes the shape definition and raises
 * ShapeDefinitionChanged only when a different instance results. Rotation changes from the helper
 * are re-raised with this shape as sender. Reset returns the text frame, style, fill, line,
 * rotation and effect to fixed defaults.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation.Shapes;
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal sealed class Shape : ObjectBase, IShape
    {
        private const bool c_afterParagraphSpacingRule = false; // exactly, in points
        private const AutoSize c_autoSize = AutoSize.AutoSizeNone;
        private const BaselineAlignment c_baselineAlignment = BaselineAlignment.Normal;
        private const bool c_beforeParagraphSpacingRule = false; // exactly, in points
        private const BulletType c_bulletType = BulletType.None;
        private const int c_columnNumber = 1;
        private const HorizontalAnchor c_horizontalAnchor = HorizontalAnchor.Left;
        /// <summary>
        /// Reset's text margins in points: 7.2 pt is 0.1 inch left and right, 3.6 pt is 0.05 inch
        /// top and bottom.
        /// </summary>
        private const float c_marginBottom = 3.6f;
        private const float c_marginLeft = 7.2f;
        private const float c_marginRight = 7.2f;
        private const float c_marginTop = 3.6f;
        private const float c_spaceAfter = 0;
        private const float c_spaceBefore = 0;
        /// <summary>
        /// With LineRuleWithin true, a SpaceWithin of 1.0 means single line spacing.
        /// </summary>
        private const float c_spaceWithin = 1.0f;
        private const TextOrientation c_textOrientation = TextOrientation.Horizontal;
        private const VerticalAnchor c_verticalAnchor = VerticalAnchor.AnchorBottom;
        private const WarpFormat c_warpFormat = WarpFormat.None;
        private const bool c_withinParagraphSpacingRule = true; // a multiple of the line height
        private const bool c_wordWrap = true;
        private readonly EffectBase _effect;
        private readonly Lazy<FillFormat> _fillFormat;
        private readonly Lazy<LineFormat> _lineFormat;
        private readonly RotationBase _rotation;
        private readonly TextFrame2 _textFrame2;
        /// <summary>
        /// Last AutoShapeType seen; SynchronizeOverride compares against it to tell when the core
        /// shape's type has changed.
        /// </summary>
        private AutoShapeType _autoShapeType;
        private EventListener _listener;
        private EventSource<IFeatureRotation, DataEventArgs<IFeatureRotation>> _rotationChanged;
        private EventSource<IFeatureShapeDefinition, EventArgs> _shapeDefinitionChanged;
        /// <summary>
        /// Replaced rather than mutated during synchronization; reference identity is how a change
        /// is detected.
        /// </summary>
        private IShapeDefinitionInternal _shapeDefinition;
        internal Shape(IShapeDefinitionInternal shapeDefinition, PowerPoint.IShape coreShape,
            ITagsSynchronizer tagsSynchronizer) : base(coreShape, tagsSynchronizer)
        {
            _shapeDefinition = shapeDefinition ?? throw new ArgumentNullException(nameof(shapeDefinition));
            _autoShapeType = coreShape.AutoShapeType;
            // Lazy, so the core fill and line formats are only wrapped on first use; the lambdas
            // capture coreShape directly.
            _fillFormat = new Lazy<FillFormat>(() => new FillFormat(coreShape.FillFormat));
            _lineFormat = new Lazy<LineFormat>(() => new LineFormat(coreShape.LineFormat));
            _rotation = new RotationBase(coreShape);
            _effect = new EffectBase(coreShape);
            _textFrame2 = new TextFrame2(coreShape);
            // Strong subscription forwarding the helper's rotation changes as this shape's own
            // RotationChanged, so listeners see the shape as the source.
            _listener.SubscribeStrong(_rotation.RotationChanged,
                delegate { _rotationChanged.Raise(this, new DataEventArgs<IFeatureRotation>(this)); });
        }

        public Effect Effect
        {
            get => _effect.Effect;
            set => _effect.Effect = value;
        }

        public IFillFormat FillFormat => _fillFormat.Value;

        public bool HasTextFrame => CoreShape.HasTextFrame;

        public ILineFormat LineFormat => _lineFormat.Value;

        public float Rotation
        {
            get => _rotation.Rotation;
            set => _rotation.Rotation = value;
        }

        public IShapeDefinition ShapeDefinition => _shapeDefinition;

        public ShapeStyleIndex ShapeStyle
        {
            get => CoreShape.ShapeStyle;
            set => CoreShape.ShapeStyle = value;
        }

        public ITextFrame2 TextFrame2 => _textFrame2;

        public IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged =>
            _rotationChanged.Get();

        public IEvent<IFeatureShapeDefinition, EventArgs> ShapeDefinitionChanged => _shapeDefinitionChanged.Get();

        public void SetAsDefault()
        {
            CoreShape.SetShapesDefaultProperties();
        }

        public void SetBackgroundImage(string imagePath)
        {
            // Goes through Value, so this creates the fill wrapper if it does not exist yet.
            _fillFormat.Value.SetBackgroundImage(imagePath);
        }

        protected override void SynchronizeOverride()
        {
            // Skipped when the line format was never accessed, which avoids creating it just to
            // synchronize it.
            if (_lineFormat.IsValueCreated) _lineFormat.Value.Synchronize();
            _rotation.Synchronize();
            AutoShapeType newAutoShapeType = CoreShape.AutoShapeType;
            IShapeDefinitionInternal shapeDefinition = _shapeDefinition;
            // On a type change the current definition is dropped for the one AutoShapes returns
            // for the new type, and that one is then synchronized.
            if (newAutoShapeType != _autoShapeType)
            {
                _autoShapeType = newAutoShapeType;
                shapeDefinition = AutoShapes.GetShapeDefinition(newAutoShapeType);
            }

            // Also synchronize when shapeDefinition is not changed
            shapeDefinition = shapeDefinition.Synchronize(CoreShape);
            // Synchronize may hand back the same instance; only a different instance counts as a
            // change, is stored and raises the event.
            if (ReferenceEquals(shapeDefinition, _shapeDefinition))
                return;
            _shapeDefinition = shapeDefinition;
            _shapeDefinitionChanged.Raise(this, EventArgs.Empty);
        }

        #region IFeatureResetShape

        public void Reset()
        {
            // Text settings are only touched when the shape has a text frame; shapes without one
            // go straight to the style and formatting resets.
            if (HasTextFrame)
            {
                ITextFrame2 textFrame = TextFrame2;
                textFrame.AutoSize = c_autoSize;
                textFrame.HorizontalAnchor = c_horizontalAnchor;
                textFrame.MarginLeft = c_marginLeft;
                textFrame.MarginTop = c_marginTop;
                textFrame.MarginRight = c_marginRight;
                textFrame.MarginBottom = c_marginBottom;
                textFrame.VerticalAnchor = c_verticalAnchor;
                textFrame.WordWrap = c_wordWrap;

                // Orientation, columns and warp are set only on the concrete TextFrame2 class, not
                // through the ITextFrame2 interface.
                if (textFrame is TextFrame2 textFrame2)
                {
                    textFrame2.Orientation = c_textOrientation;
                    textFrame2.Column.Number = c_columnNumber;
                    textFrame2.WarpFormat = c_warpFormat;
                }

                // Settings go through the whole text range, so every paragraph gets the same
                // bullet, baseline and spacing.
                IParagraphFormat paragraphFormat = textFrame.TextRange.ParagraphFormat;
                paragraphFormat.Bullet.Type = c_bulletType;
                paragraphFormat.BaselineAlignment = c_baselineAlignment;
                paragraphFormat.LineRuleBefore = c_beforeParagraphSpacingRule;
                paragraphFormat.LineRuleWithin = c_withinParagraphSpacingRule;
                paragraphFormat.LineRuleAfter = c_afterParagraphSpacingRule;
                paragraphFormat.SpaceBefore = c_spaceBefore;
                paragraphFormat.SpaceWithin = c_spaceWithin;
                paragraphFormat.SpaceAfter = c_spaceAfter;
            }

            // The preset style is applied before fill and line are cleared, so the cleared values
            // are what remain even if the preset brings its own fill and line.
            ShapeStyle = ShapeStyleIndex.ShapeStylePreset1;
            FillFormat.FillBrush = Brushes.None;
            LineFormat.SetNone();
            Rotation = 0;
            Effect = Effect.None;
        }

        #endregion
    }
}
