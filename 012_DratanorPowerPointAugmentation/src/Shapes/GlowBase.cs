/*
 * Reads and writes a shape's glow as a Glow value made of a radius and a solid color brush,
 * caching that value after the first read or after any write.
 */
using System;

using Dratanor.Library.Extensions;
using Dratanor.Office;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal partial class GlowBase
    {
        private readonly PowerPoint.IShape _coreShape;

        Glow _glow;

        public GlowBase( PowerPoint.IShape coreShape )
        {
            _coreShape = coreShape ?? throw new ArgumentNullException( nameof( coreShape ) );
        }

        #region Public Properties

        public Glow Glow
        {
            get
            {
                if( _glow == null )
                {
                    _glow = GetGlow( _coreShape );
                }

                return _glow;
            }
            set
            {
                _glow = value;
                SetGlow( value );
            }
        }

        #endregion

        Glow GetGlow( PowerPoint.IShape coreShape )
        {
            var radius = coreShape.Glow.Radius;
            var transparency = coreShape.Glow.Transparency;
            var color = coreShape.Glow.Color.BGR;
            // The shape reports color as a BGR integer and transparency separately; both are
            // folded into one brush, so the brush carries the glow's transparency.
            var brush = Office.Augmentation.SolidColorBrush.FromRGBT( Office.Augmentation.Types.OfficeRGB.FromBGR( color ), transparency );

            return new Glow( radius, brush );
        }

        void SetGlow( Glow glow )
        {
            var format = _coreShape.Glow;

            // A zero radius or a transparency close to 1 counts as no glow, so only the radius is
            // set to 0 and the shape keeps its old color and transparency. For example, radius 5
            // with transparency 1 writes radius 0, while the cache still holds the Glow as given.
            if( !glow.Radius.IsCloseTo( 0 ) && !glow.Brush.Transparency.IsCloseTo( 1 ) )
            {
                format.Color.BGR = glow.Brush.Color.Bgr;
                format.Transparency = glow.Brush.Transparency;
                format.Radius = glow.Radius;
            }
            else
            {
                format.Radius = 0;
            }
        }
    }
}
