/*
 * Reads and writes a shape's shadow as one Shadow value, caching it after the first read or any
 * write. Reading copies type, style, size, blur, offsets, obscured, rotate-with-shape and
 * visibility, and merges the BGR fore color and transparency into one solid color brush. Writing
 * either only hides the shadow or copies the fields back to the shape.
 */
using System;

using Dratanor.Library.Extensions;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    using Office = Dratanor.Office.Augmentation;

    internal partial class ShadowBase
    {
        private readonly PowerPoint.IShape _coreShape;

        Shadow _shadow;

        public ShadowBase( PowerPoint.IShape coreShape )
        {
            _coreShape = coreShape ?? throw new ArgumentNullException( nameof( coreShape ) );
        }

        #region Public Properties

        public Shadow Shadow
        {
            get
            {
                // Only the first read queries the shape; later reads return the cache until the
                // setter replaces it.
                if( _shadow == null )
                {
                    _shadow = GetShadow( _coreShape );
                }

                return _shadow;
            }
            set
            {
                _shadow = value;
                SetShadow( value );
            }
        }

        #endregion

        Shadow GetShadow( PowerPoint.IShape coreShape )
        {
            var format = coreShape.Shadow;

            var type = format.Type;
            var style = format.Style;
            var color = format.ForeColor.BGR;
            var transparency = format.Transparency;
            var foreColor = Office.SolidColorBrush.FromRGBT( Office.Types.OfficeRGB.FromBGR( color ), transparency );
            var size = format.Size;
            var blur = format.Blur;
            var offsetX = format.OffsetX;
            var offsetY = format.OffsetY;
            var obscured = format.Obscured;
            var rotateWithShape = format.RotateWithShape;
            var visible = format.Visible;

            return new Shadow(
                type,
                style,
                foreColor,
                size,
                blur,
                offsetX,
                offsetY,
                obscured,
                rotateWithShape,
                visible );
        }

        void SetShadow( Shadow shadow )
        {
            var format = _coreShape.Shadow;

            // An invisible shadow only clears Visible. Type, color, offsets and the other settings
            // on the shape stay as they were, while the cache keeps the full value as given.
            if( !shadow.Visible )
            {
                format.Visible = false;
                return;
            }

            // A mixed type is never written, so the shape keeps its current shadow type.
            if( shadow.Type != Office.ShadowType.ShadowMixed )
            {
                format.Type = shadow.Type;
            }

            format.Size = shadow.Size;
            format.Style = shadow.Style;

            // The brush's transparency becomes the shadow transparency, and its color is written
            // as BGR at the end, reversing how GetShadow built the brush.
            format.Transparency = shadow.Brush.Transparency;
            format.OffsetX = shadow.OffsetX;
            format.OffsetY = shadow.OffsetY;
            format.Blur = shadow.Blur;

            format.RotateWithShape = shadow.RotateWithShape;
            format.Obscured = shadow.Obscured;

            format.ForeColor.BGR = shadow.Brush.Color.Bgr;
        }
    }
}
