#pragma warning disable CA2211 // Non-constant fields should not be visible

using Dratanor.Library;
using Dratanor.Library.Extensions;
using System;
using System.Windows.Media;

namespace Dratanor.PowerPoint.Augmentation.Types
{
    /// <summary>
    /// Represents a color in PowerPoint.
    /// </summary>
    public struct PowerPointColor
    {
        private readonly byte _b;
        private readonly byte _g;
        private readonly byte _r;
        private readonly float _transparency;
        private readonly bool _visible;

        /// <summary>
        /// Automatic is marked only by a negative transparency. Transparency reports it as 0, Abgr
        /// returns 0 for it, and IsTransparent returns false for it.
        /// </summary>
        internal static PowerPointColor Automatic = new(0, 0, 0, int.MinValue, true);

        /// <summary>
        /// Represents a color that is "None". This is used to indicate that the shape/picture/drawing line has no fill element/outline respectively.
        /// </summary>
        public static PowerPointColor None = new(0, 0, 0, 1f, false);

        /// <summary>
        /// Represents a fully transparent black color.
        /// </summary>
        public static PowerPointColor Transparent = new(0, 0, 0, 0);

        /// <summary>
        /// Implicitly converts a <see cref="PowerPointColor"/> to a <see cref="System.Windows.Media.Color"/>.
        /// </summary>
        /// <param name="ppc">The <see cref="PowerPointColor"/> to convert to a <see cref="System.Windows.Media.Color"/>.</param>
        /// <returns>A <see cref="System.Windows.Media.Color"/> that is the converted color.</returns>
        public static implicit operator Color(PowerPointColor ppc)
        {
            // Because Transparency is used here, Automatic converts to opaque black. None, which
            // has transparency 1, converts to alpha 0, and its visibility flag is not carried into
            // the Color.
            return Color.FromArgb(
                Convert.ToByte((1f - ppc.Transparency) * 255f),
                ppc._r,
                ppc._g,
                ppc._b);
        }

        /// <summary>
        /// Implicitly converts a <see cref="System.Windows.Media.Color"/> to a <see cref="PowerPointColor"/>.
        /// </summary>
        /// <param name="color">The <see cref="System.Windows.Media.Color"/> to convert.</param>
        /// <returns>A <see cref="PowerPointColor"/> that is the converted color.</returns>
        public static implicit operator PowerPointColor(Color color)
        {
            // The alpha value goes through the float transparency and back. The rounding in
            // Convert.ToByte returns the same byte, for example 128 becomes 0.498 and then 128
            // again.
            return new(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Red is taken from the low byte and blue from the third byte. For example, 0x00302010
        /// gives r 0x10, g 0x20 and b 0x30. The top byte is ignored.
        /// </summary>
        internal PowerPointColor(int bgr)
        {
            _r = (byte)bgr;
            _g = (byte)(bgr >> 8);
            _b = (byte)(bgr >> 16);
            _transparency = 0;
            _visible = true;
        }

        /// <summary>
        /// Unlike the ARGB constructor, this constructor stores the transparency unchanged, so any
        /// negative value makes the color automatic.
        /// </summary>
        internal PowerPointColor(int bgr, float transparency)
        {
            _r = (byte)bgr;
            _g = (byte)(bgr >> 8);
            _b = (byte)(bgr >> 16);
            _transparency = transparency;
            _visible = true;
        }

        private PowerPointColor(byte r, byte g, byte b, float transparency, bool visible)
        {
            _r = r;
            _g = g;
            _b = b;
            _transparency = transparency;
            _visible = visible;
        }

        /// <summary>
        /// Initializes an instance of <see cref="PowerPointColor"/> based on the given ARGB bytes.
        /// </summary>
        /// <param name="a">Byte indicating alpha.</param>
        /// <param name="r">Byte indicating red color.</param>
        /// <param name="g">Byte indicating green color.</param>
        /// <param name="b">Byte indicating blue color.</param>
        public PowerPointColor(byte a, byte r, byte g, byte b)
        {
            if (a < 0 || a > 255)
            {
                throw new ArgumentException("Alpha must be between 0 and 255 inclusive.");
            }

            if (r < 0 || r > 255)
            { 
                throw new ArgumentException("Byte indicating red color must be between 0 and 255 inclusive.");
            }

            if (g < 0 || g > 255)
            {
                throw new ArgumentException("Byte indicating green color must be between 0 and 255 inclusive.");
            }

            if (b < 0 || b > 255)
            {
                throw new ArgumentException("Byte indicating blue color must be between 0 and 255 inclusive.");
            }

            this._r = r;
            this._g = g;
            this._b = b;

            // Alpha is inverted into a transparency from 0 to 1. Alpha 255 gives 0, alpha 0 gives
            // 1, and alpha 128 gives about 0.498.
            this._transparency = 1f - (a / 255f);
            this._visible = true;
        }

        /// <summary>
        /// Initializes an instance of <see cref="PowerPointColor"/> based on the given <see cref="System.Windows.Media.Color"/>.
        /// </summary>
        /// <param name="color">Color that will be used to create the <see cref="PowerPointColor"/>.</param>
        public PowerPointColor(Color color) : this(color.A, color.R, color.G, color.B) { }

        /// <summary>
        /// Gets the colour as ABGR.
        /// </summary>
        public int Abgr
        {
            get
            {
                // This check keeps the Automatic marker value out of the alpha conversion below.
                if (_transparency < 0)
                {
                    return 0;
                }

                // Convert.ToByte rounds to the nearest value and throws OverflowException if the
                // transparency lies outside 0..1. For example, transparency 0.25 gives 0.75 * 255
                // = 191.25, which becomes alpha 191. With r 0x10, g 0x20 and b 0x30 the result is
                // 0xBF302010.
                return
                    (Convert.ToByte((1f - _transparency) * 255f) << 24) |
                    (_b << 16) |
                    (_g << 8) |
                    _r;
            }
        }

        /// <summary>
        /// Bgr has the same layout that the int constructors read, so new PowerPointColor(c.Bgr)
        /// keeps the channels but drops the transparency.
        /// </summary>
        internal int Bgr
        {
            get
            {
                return (_b << 16) | (_g << 8) | _r;
            }
        }

        /// <summary>
        /// Gets the blue component byte of the color.
        /// </summary>
        public byte B
        {
            get
            {
                return _b;
            }
        }

        /// <summary>
        /// Gets the green component byte of the color.
        /// </summary>
        public byte G
        {
            get
            {
                return _g;
            }
        }

        /// <summary>
        /// Returns whether the color is automatic.
        /// </summary>
        public bool IsAutomatic
        {
            get
            {
                return _transparency < 0;
            }
        }

        /// <summary>
        /// Returns whether the color is none i.e. not visible.
        /// </summary>
        public bool IsNone
        {
            get
            {
                return !_visible;
            }
        }

        /// <summary>
        /// Returns whether the color is transparent.
        /// </summary>
        public bool IsTransparent
        {
            get
            {
                // A tolerance is used because transparency is produced by float division.
                // Automatic colors are never reported as transparent.
                return _transparency < 0 ? false : _transparency.IsCloseTo(1f, 0.0002220446f);
            }
        }

        /// <summary>
        /// Gets the red component byte of the color.
        /// </summary>
        public byte R
        {
            get
            {
                return _r;
            }
        }

        /// <summary>
        /// Gets the transparency of the colour.
        /// </summary>
        public float Transparency
        {
            get
            {
                // Callers see at least 0 even for the Automatic marker.
                return _transparency < 0 ? 0 : _transparency;
            }
        }

        /// <summary>
        /// Returns whether the color is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
        }

        /// <summary>
        /// Determines whether all members of <see cref="PowerPointColor"/>s are equal.
        /// </summary>
        /// <param name="obj">Object to be compared for equality.</param>
        /// <returns>
        /// True if <paramref name="obj"/> has the same value for all members as the current <see cref="PowerPointColor"/>, otherwise returns false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (!(obj is PowerPointColor))
            {
                return false;
            }

            PowerPointColor ppc = (PowerPointColor)obj;
            // Transparency is compared exactly as a float. None and Transparent have the same
            // channels and the same transparency, and differ only in the visibility flag.
            return this._b == ppc._b &&
                   this._g == ppc._g &&
                   this._r == ppc._r &&
                   this._transparency == ppc._transparency &&
                   this._visible == ppc._visible;
        }

        /// <summary>
        /// Returns the hash code for this <see cref="PowerPointColor"/>.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same members as Equals, so colors that are equal produce equal
            // hashes.
            return HashCode.Combine(
                this._b,
                this._g,
                this._r,
                this._transparency,
                this._visible
            );
        }

        /// <summary>
        /// Converts this <see cref="PowerPointColor"/> to a <see cref="System.Windows.Media.Color"/>. 
        /// </summary>
        /// <returns>A <see cref="Color"/> that is the converted color.</returns>
        public Color ToColor()
        {
            // This goes through the implicit operator to Color, so the same rules for Automatic
            // and None apply.
            return this;
        }
    }
}
