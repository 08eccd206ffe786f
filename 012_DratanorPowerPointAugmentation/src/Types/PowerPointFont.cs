/*
 * Holds a mutable font description (family, point size, weight, style and color) and raises
 * Changed whenever a property setter actually alters a value. Every constructor funnels into the
 * FontFamily-and-size constructor, which validates its arguments and fills in the default weight,
 * style and color. The style and weight overloads then overwrite those defaults. Each setter
 * compares the new value with the stored one first, so assigning an equal value raises no event.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Dratanor.Events;
using Dratanor.Library.Extensions;
using Dratanor.Office.Augmentation.Types;
using MediaFontStyle = System.Windows.FontStyle;
using MediaFontWeight = System.Windows.FontWeight;

namespace Dratanor.PowerPoint.Augmentation.Types
{
    /// <summary>
    ///     Represents the characteristics common to all PowerPoint font properties.
    /// </summary>
    public class PowerPointFont
    {
        /// <summary>
        /// These defaults serve the parameterless constructor, which passes the family name through
        /// the string constructor.
        /// </summary>
        private const string c_defaultFontFamily = "Sans-serif";
        private const double c_defaultFontSize = 11;

        private static readonly OfficeColor s_defaultFontColor =
            new OfficeColor(255, 30, 30, 30);

        private static readonly MediaFontStyle s_defaultFontStyle = FontStyles.Normal;
        private static readonly MediaFontWeight s_defaultFontWeight = FontWeights.Normal;
        /// <summary>
        /// OnChanged raises events through this source, and the Changed property hands it out via
        /// Get.
        /// </summary>
        private EventSource<PowerPointFont, EventArgs> _changed;
        private OfficeColor _color;
        private FontFamily _family;
        private double _size;
        private MediaFontStyle _style;
        private MediaFontWeight _weight;

        public PowerPointFont()
            : this(c_defaultFontFamily, c_defaultFontSize)
        {
        }

        /// <summary>
        /// Every other constructor ends up here. It rejects a null family or a size of zero or less
        /// before storing anything, then applies the defaults that later overloads may replace.
        /// </summary>
        public PowerPointFont(FontFamily family, double size)
        {
            if (family == null) throw new ArgumentNullException("family");
            if (size <= 0) throw new ArgumentOutOfRangeException("size");
            _family = family;
            _size = size;
            _weight = s_defaultFontWeight;
            _style = s_defaultFontStyle;
            _color = s_defaultFontColor;
        }

        public PowerPointFont(string fontFamily, double size)
            : this(new FontFamily(fontFamily), size)
        {
        }

        public PowerPointFont(string fontFamily, double size, MediaFontStyle style)
            : this(new FontFamily(fontFamily), size)
        {
            _style = style;
        }

        public PowerPointFont(string fontFamily, double size, MediaFontWeight weight)
            : this(new FontFamily(fontFamily), size)
        {
            _weight = weight;
        }

        /// <summary>
        /// This chains through the weight overload first, so the weight is set before the style,
        /// and both replace the defaults.
        /// </summary>
        public PowerPointFont(string fontFamily, double size, MediaFontWeight weight, MediaFontStyle style)
            : this(fontFamily, size, weight)
        {
            _style = style;
        }

        /// <summary>
        ///     Gets or sets the character color of the font.
        /// </summary>
        public OfficeColor Color
        {
            get { return _color; }
            set
            {
                if (_color.Equals(value)) return;
                _color = value;
                OnChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the font family.
        /// </summary>
        public FontFamily Family
        {
            get { return _family; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                // An equal family returns early, so subscribers see Changed only on a real change.
                if (_family.Equals(value)) return;
                _family = value;
                OnChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the inherent posture of the face.
        /// </summary>
        public MediaFontStyle FontStyle
        {
            get { return _style; }
            set
            {
                if (_style.Equals(value)) return;
                _style = value;
                OnChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the degree of blackness or thickness of strokes of the characters in the font face.
        /// </summary>
        public MediaFontWeight FontWeight
        {
            get { return _weight; }
            set
            {
                if (_weight.Equals(value)) return;
                _weight = value;
                OnChanged();
            }
        }

        /// <summary>
        /// The family's Source string is what ToString prints.
        /// </summary>
        internal string Name
        {
            get { return _family.Source; }
        }

        /// <summary>
        ///     Gets or sets the font size in points.
        /// </summary>
        public double Size
        {
            get { return _size; }
            set
            {
                // Sizes below 1 are raised to 1, so 0.5 is stored as 1, even though the
                // constructors accept any positive size.
                value = Math.Max(1, value);

                // The comparison uses IsCloseTo after clamping, so setting 0.5 on a font whose
                // size is already 1 raises nothing.
                if (_size.IsCloseTo(value)) return;
                _size = value;
                OnChanged();
            }
        }

        public IEvent<PowerPointFont, EventArgs> Changed
        {
            // OnChanged passes this font as the sender and EventArgs.Empty as the arguments to
            // subscribers attached here.
            get { return _changed.Get(); }
        }

        private void OnChanged()
        {
            _changed.Raise(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            // For family "Arial" at size 12 this returns "Arial 12pt", with the size formatted
            // using the current culture.
            return string.Format("{0} {1}pt", Name, _size);
        }
    }
}
