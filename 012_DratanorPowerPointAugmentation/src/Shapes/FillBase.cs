/*
 * Converts between a shape's fill format and brush objects. Reading picks a brush from the fill's
 * visibility and type. Writing copies a brush's colors, pattern and transparency back onto the
 * fill format. Both directions go through the shape's Fill each time rather than keeping a copy.
 * Colors are stored in BGR form and converted with OfficeRGB.FromBGR when read.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal sealed partial class FillBase : IFeatureFill
    {
        internal FillBase(IShape coreShape)
        {
            _coreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));
        }

        public IFillBrush Fill
        {
            get
            {
                var fillFormat = _coreShape.Fill;

                // A hidden fill reads as no brush, whatever type or colors it still holds.
                if (!fillFormat.Visible)
                {
                    return Brushes.None;
                }

                switch (fillFormat.Type)
                {
                    case FillType.Solid:
                        return CreateSolidBrush(fillFormat);
                    case FillType.Patterned:
                        return CreatePatternBrush(fillFormat);
                    // Fill types other than solid and patterned are reported as an unknown brush
                    // rather than approximated.
                    default:
                        return new UnknownBrush();
                }
            }

            set
            {
                var fillFormat = _coreShape.Fill;

                switch (value)
                {
                    case SolidColorBrush solidColorBrush:
                        // Visibility is switched on so that a fill hidden earlier by a none brush
                        // shows again.
                        fillFormat.Visible = true;
                        fillFormat.ForeColor.BGR = solidColorBrush.Color.Bgr;
                        fillFormat.Transparency = solidColorBrush.Transparency;
                        break;
                    case PatternBrush patternedBrush:
                        fillFormat.Visible = true;
                        // The pattern is applied first, and its colors and transparency are
                        // written after it.
                        fillFormat.Patterned(patternedBrush.Pattern);
                        fillFormat.ForeColor.BGR = patternedBrush.ForeColor.Bgr;
                        fillFormat.BackColor.BGR = patternedBrush.BackColor.Bgr;
                        fillFormat.Transparency = patternedBrush.Transparency;
                        break;
                    // A none brush zeroes the fore color and makes the fill fully transparent
                    // before hiding it.
                    case NoneBrush _:
                        fillFormat.ForeColor.BGR = 0;
                        fillFormat.Transparency = 1.0f;
                        fillFormat.Visible = false;
                        break;
                    default:
                        // An unsupported or null brush is logged, not thrown, and the fill is left
                        // unchanged. For null, GetType is skipped and the text "<null>" is
                        // printed.
                        var exception = new NotSupportedException($"Unknown brush: [{value?.GetType() ?? (object)"<null>"}]");
                        Logging.Logger.Log(exception);
                        break;
                }
            }
        }

        private static IFillBrush CreatePatternBrush(IFillFormat format)
        {
            var transparency = format.Transparency;
            var pattern = format.Pattern;
            var foreColor = OfficeRGB.FromBGR(format.ForeColor.BGR);
            var backColor = OfficeRGB.FromBGR(format.BackColor.BGR);
            return new PatternBrush(pattern, foreColor, backColor, transparency);
        }

        /// <summary>
        /// A solid brush takes only the fore color and transparency, and the back color is ignored.
        /// </summary>
        private static IFillBrush CreateSolidBrush(IFillFormat format)
        {
            var transparency = format.Transparency;
            return SolidColorBrush.FromRGBT(OfficeRGB.FromBGR(format.ForeColor.BGR), transparency);
        }
    }
}
