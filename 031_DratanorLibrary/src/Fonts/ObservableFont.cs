using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Dratanor.Events;
using Dratanor.Library.MVVM;
namespace Dratanor.Library.Fonts
{
    /// <summary>
    /// A font description that allows listening for changes of its attributes.
    /// </summary>
    public class ObservableFont : IPropertyObservable
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the ObservableFont class with the default characteristics.
        /// </summary>
        public ObservableFont() : this(DefaultFontFamily, DefaultFontSize)
        {

        }

        /// <summary>
        /// Initializes a new instance 0fthe ObservableFont class using the given parameters.
        /// </summary>
        /// <param name="fontFamily">The name of the font family that this instance uses.</param>
        /// <param name="size">The size of the glyphs in this instance.</param>
        public ObservableFont(FontFamily fontFamily, double size) : this(fontFamily, size, DefaultFontWeight, DefaultFontStyle)
        {

        }

        /// <summary>
        /// Initializes a new instance 0fthe ObservableFont class using the given parameters.
        /// </summary>
        /// <param name="fontFamily">The name of the font family that this instance uses.</param>
        /// <param name="size">The size of the glyphs in this instance.</param>
        /// <param name="style">The style of this font.</param>
        public ObservableFont(FontFamily fontFamily, double size, FontStyle style) : this(fontFamily, size, DefaultFontWeight, style)
        {

        }

        /// <summary>
        /// Initializes a new instance 0fthe ObservableFont class using the given parameters.
        /// </summary>
        /// <param name="fontFamily">The name of the font family that this instance uses.</param>
        /// <param name="size">The size of the glyphs in this instance.</param>
        /// <param name="weight">The weight of the font in this instance.</param>
        public ObservableFont(FontFamily fontFamily, double size, FontWeight weight) : this(fontFamily, size, weight, DefaultFontStyle)
        {

        }

        /// <summary>
        /// Initializes a new instance 0fthe ObservableFont class using the given parameters.
        /// </summary>
        /// <param name="fontFamily">The name of the font family that this instance uses.</param>
        /// <param name="size">The size of the glyphs in this instance.</param>
        /// <param name="weight">The weight of the font in this instance.</param>
        /// <param name="style">The style of this font.</param>
        /// <exception cref="ArgumentNullException">Thrown if the fontFamily is null.</exception>
        /// <exception cref="ArgumentException">Thrown if the size parameter is equal to or lesser than zero.</exception>
        public ObservableFont(FontFamily fontFamily, double size, FontWeight weight, FontStyle style)
        {
            if (fontFamily == null)
            {
                throw new ArgumentNullException("fontFamily");
            }

            if (size <= 0)
            {
                throw new ArgumentException("Size must be greater than zero", "Size");
            }

            // Fields are assigned directly and the service does not exist yet, so construction
            // raises no change events.
            this._fontFamily = fontFamily;
            this._size = size;
            this._weight = weight;

            // Initialize default values for properties
            this._fontColor = Color.FromRgb(20, 20, 20);
            this._style = style;

            // The service raises through this instance's own event source and reports this
            // instance as the sender.
            this._pos = new PropertyObservableService(this, this._propertyChanged.GetSource());

            // Hooking BeforePropertiesChanged clears the caches before any PropertyChanged handler
            // runs. A handler that calls GetGlyphTypeface or GetEllipsis therefore sees the new
            // family, style and weight. Every property change flushes them, including FontColor
            // and TextAlignment, which don't affect the typeface.
            this._listener.SubscribeWeak(this._pos.BeforePropertiesChanged,
                                            new EventCallback<object, EventArgs>((sender, args) => this.OnFontChanged(sender, args)));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Changing this invokes <see cref="PropertyChanged"/>.
        /// </summary>
        public Color FontColor
        {
            get => this._fontColor;
            // Every setter passes no name, so CallerMemberName supplies the property's own name.
            // Renaming a property also renames the name it announces.
            set => this._pos.SetBackingField(ref this._fontColor, value);
        }

        /// <summary>
        /// Changing this invokes <see cref="PropertyChanged"/>.
        /// </summary>
        public FontFamily FontFamily
        {
            get => this._fontFamily;
            set => this._pos.SetBackingField(ref this._fontFamily, value);
        }

        /// <summary>
        /// Changing this invokes <see cref="PropertyChanged"/>.
        /// </summary>
        public bool FontStrikethrough
        {
            get => this._fontStrikethrough;
            set => this._pos.SetBackingField(ref this._fontStrikethrough, value);
        }

        /// <summary>
        /// Changing this invokes <see cref="PropertyChanged"/>.
        /// </summary>
        public FontStyle FontStyle
        {
            get => this._style;
            set => this._pos.SetBackingField(ref this._style, value);
        }

        /// <summary>
        /// Changing this invokes <see cref="PropertyChanged"/>.
        /// </summary>
        public bool FontUnderline
        {
            get => this._fontUnderline;
            set => this._pos.SetBackingField(ref this._fontUnderline, value);
        }

        /// <summary>
        /// Changing this invokes <see cref="PropertyChanged"/>.
        /// </summary>
        public FontWeight FontWeight
        {
            get => this._weight;
            set => this._pos.SetBackingField(ref this._weight, value);
        }

        /// <summary>
        /// Changing this invokes <see cref="PropertyChanged"/>.
        /// </summary>
        public double Size
        {
            get => this._size;
            set => this._pos.SetBackingField(ref this._size, value);
        }

        /// <summary>
        /// Changing this invokes <see cref="PropertyChanged"/>.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get => this._textAlignment;
            set => this._pos.SetBackingField(ref this._textAlignment, value);
        }

        #endregion

        #region Private methods

        private void OnFontChanged(object sender, EventArgs args)
        {
            //flush caches
            this._glyphTypeface = null;
            this._ellipsis      = null;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Finds the appropriate glyph for an ellipsis, or the string ... if no suitable glyph is found.
        /// </summary>
        public string GetEllipsis()
        {
            // The cached string holds until the next property change clears it.
            if (this._ellipsis != null)
            {
                return this._ellipsis;
            }

            //some fonts have a specific ellipsis glyph
            var typeface = this.GetGlyphTypeface();

            try
            {
                // The indexer throws KeyNotFoundException when the font maps no glyph to the
                // ellipsis character; the glyph index itself is discarded. The char converts
                // implicitly to its int code point key.
                _ = typeface.CharacterToGlyphMap[s_ellipsisChar];
                return this._ellipsis = s_ellipsisChar.ToString();
            }
            catch (KeyNotFoundException)
            {
                return this._ellipsis = "...";
            }
        }

        /// <summary>
        /// Gets a GlyphTypeface representing this font.
        /// </summary>
        /// <returns>A [exactly] one glyphtypeface representation of this font.</returns>
        /// <exception cref="InvalidOperationException">Thrown if no <see cref="GlyphTypeface"/> could be found for the current settings of this instance.</exception>
        public GlyphTypeface GetGlyphTypeface()
        {
            // The field is read once into a local, so a flush between the check and the return
            // cannot turn the result into null.
            var cachedGlyphTypeface = this._glyphTypeface;
            if (cachedGlyphTypeface != null)
            {
                return cachedGlyphTypeface;
            }

            // We only use normal stretch, so leave that here as well.
            var typeface = new Typeface(this._fontFamily, this._style, this._weight, FontStretches.Normal);

            if (!typeface.TryGetGlyphTypeface(out var glyphTypeface))
            {
                throw new InvalidOperationException("No glyphtypeface found");
            }

            // If another caller stored a typeface first, the stored instance is returned and this
            // one is dropped. All callers then share one instance until the next flush.
            return System.Threading.Interlocked.CompareExchange(ref this._glyphTypeface, glyphTypeface, null)
                   ?? glyphTypeface;
        }

        #endregion

        #region Read-only fields

        #region Instance read-only fields

        private readonly PropertyObservableService _pos;

        #endregion

        #region Static read-only fields

        public static readonly FontFamily DefaultFontFamily = new FontFamily("Arial");
        public static readonly double DefaultFontSize = 11;
        /// <summary>
        /// The strikethrough and underline defaults equal the fields' zero values; no constructor
        /// assigns those fields.
        /// </summary>
        public static readonly bool DefaultFontStrikethrough = false;
        public static readonly FontStyle DefaultFontStyle = FontStyles.Normal;
        public static readonly bool DefaultFontUnderline = false;
        public static readonly FontWeight DefaultFontWeight = FontWeights.Normal;
        private static readonly char s_ellipsisChar = '…';

        #endregion

        #endregion

        #region Fields

        private      string  _ellipsis;
        private      Color    _fontColor;
        private      FontFamily    _fontFamily;
        private      bool         _fontStrikethrough;
        private      bool         _fontUnderline;
        private      GlyphTypeface     _glyphTypeface;
        private      double        _size;
        private      FontStyle      _style;
        /// <summary>
        /// Starts at the enum's zero value, TextAlignment.Left, since no constructor sets it.
        /// </summary>
        private      TextAlignment   _textAlignment;
        private      FontWeight      _weight;

        #endregion

        #region IPropertyObservable Members

        private EventListener                        _listener;
        private EventSource<object, PropertyObservableEventArgs> _propertyChanged;

        /// <inheritdoc/>
        public IEvent<object, PropertyObservableEventArgs> PropertyChanged
        {
            get { return this._propertyChanged.Get(); }
        }

        #endregion
    }
}
