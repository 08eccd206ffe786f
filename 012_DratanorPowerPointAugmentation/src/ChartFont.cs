/*
 * Wraps a core chart font and exposes its color, bold, italic and size as nullable values. Each
 * getter reads the core property afresh and returns null when the core hands back DBNull instead
 * of a value.
 */
namespace Dratanor.PowerPoint.Augmentation {
    using System;

    using Office.Augmentation.Types;

    internal sealed class ChartFont : IChartFont {
        private readonly PowerPoint.IChartFont _coreChartFont;

        public ChartFont(PowerPoint.IChartFont coreChartFont) {
            _coreChartFont = coreChartFont;
        }

        /// <summary>
        /// The core color arrives as an int in BGR byte order and is turned into an OfficeRGB
        /// through FromBGR.
        /// </summary>
        public OfficeRGB? Color {
            get {
                var color = _coreChartFont.Color;

                return Convert.IsDBNull(color)
                    ? null
                    : OfficeRGB.FromBGR((int) color);
            }
        }

        public bool? IsBold {
            get {
                var isBold = _coreChartFont.Bold;

                // The value is unboxed straight to bool?, so the core must return either DBNull or
                // a boxed bool here.
                return Convert.IsDBNull(isBold)
                    ? null
                    : (bool?) isBold;
            }
        }

        public bool? IsItalic {
            get {
                var isItalic = _coreChartFont.Italic;

                return Convert.IsDBNull(isItalic)
                    ? null
                    : (bool?) isItalic;
            }
        }

        public double? Size {
            get {
                var size = _coreChartFont.Size;

                // A null size means the core returned DBNull rather than a number.
                return Convert.IsDBNull(size)
                    ? null
                    : (double?) size;
            }
        }
    }
}
