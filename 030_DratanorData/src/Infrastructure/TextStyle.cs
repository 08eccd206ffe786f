/*
 * Describes text formatting as nine nullable attributes held immutably. Values come from the
 * constructor, the Create and CreateSparse factories, the mutable Builder, or the With methods,
 * each of which copies every attribute and replaces just one. Equals compares all nine attributes,
 * and IsDataEqual applies that check only when the ContentConfig asks for TextStyle. The nested
 * serializer maps attributes to numbered members and, in Migrate, fills the current font-family
 * and foreground-color members from older ones found in stored data.
 */
using Dratanor.Elements.Text;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.MigrationTypes;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Color = Grunt.Chromatics.Color;

namespace Dratanor.Data.Infrastructure;

public sealed class TextStyle
    : IDataEquatable<TextStyle, ContentConfig>
{
    /// <summary>
    /// Shared instance with all nine attributes null.
    /// </summary>
    public static readonly TextStyle Empty = new();

    /// <summary>
    /// Mutable counterpart for assembling a style one attribute at a time before freezing it.
    /// </summary>
    public sealed class Builder
    {
        public Color? BackgroundColor
        {
            get; set;
        }

        public BaselineAlignment? BaselineAlignment
        {
            get; set;
        }

        public ImmutableFontFamily? FontFamily
        {
            get; set;
        }

        public double? FontSize
        {
            get; set;
        }

        public FontColor? ForegroundColor
        {
            get; set;
        }

        public TextAlignment? HorizontalAlignment
        {
            get; set;
        }

        public bool? IsBold
        {
            get; set;
        }

        public bool? IsItalic
        {
            get; set;
        }

        public bool? IsUnderline
        {
            get; set;
        }

        /// <summary>
        /// Passes the builder's current values to the constructor, so later changes to the builder
        /// leave the result untouched.
        /// </summary>
        public TextStyle ToImmutable() => new(
            BackgroundColor,
            ForegroundColor,
            FontFamily,
            FontSize,
            IsBold,
            IsItalic,
            IsUnderline,
            HorizontalAlignment,
            BaselineAlignment);
    }

    private TextStyle()
    {
    }

    /// <summary>
    /// Accepts a plain Color as the foreground and wraps it with FontColor.FromColor, so a null
    /// color stays null. Both Create overloads leave BaselineAlignment null.
    /// </summary>
    public static TextStyle Create(
        Color? backgroundColor,
        Color? foregroundColor,
        ImmutableFontFamily? fontFamily,
        double? fontSize,
        bool? isBold,
        bool? isItalic,
        bool? isUnderline,
        TextAlignment? horizontalAlignment) => new(
        backgroundColor,
        foregroundColor is { } color ? FontColor.FromColor(color) : null,
        fontFamily,
        fontSize,
        isBold,
        isItalic,
        isUnderline,
        horizontalAlignment,
        null);

    public static TextStyle Create(
        Color? backgroundColor,
        FontColor? foregroundColor,
        ImmutableFontFamily? fontFamily,
        double? fontSize,
        bool? isBold,
        bool? isItalic,
        bool? isUnderline,
        TextAlignment? horizontalAlignment) => new(
        backgroundColor,
        foregroundColor,
        fontFamily,
        fontSize,
        isBold,
        isItalic,
        isUnderline,
        horizontalAlignment,
        null);

    /// <summary>
    /// Every parameter is optional, so callers name only the attributes they set and the rest stay
    /// null; unlike Create, this factory can also set BaselineAlignment.
    /// </summary>
    public static TextStyle CreateSparse(
        Color? backgroundColor = null,
        FontColor? foregroundColor = null,
        ImmutableFontFamily? fontFamily = null,
        double? fontSize = null,
        bool? isBold = null,
        bool? isItalic = null,
        bool? isUnderline = null,
        TextAlignment? horizontalAlignment = null,
        BaselineAlignment? baselineAlignment = null) => new(
        backgroundColor,
        foregroundColor,
        fontFamily,
        fontSize,
        isBold,
        isItalic,
        isUnderline,
        horizontalAlignment,
        baselineAlignment);

    /// <summary>
    /// Stores the arguments as given with no checks, so any attribute may be null.
    /// </summary>
    public TextStyle(
        Color? backgroundColor,
        FontColor? foregroundColor,
        ImmutableFontFamily? fontFamily,
        double? fontSize,
        bool? isBold,
        bool? isItalic,
        bool? isUnderline,
        TextAlignment? horizontalAlignment,
        BaselineAlignment? baselineAlignment)
    {
        BackgroundColor = backgroundColor;
        ForegroundColor = foregroundColor;
        FontFamily = fontFamily;
        FontSize = fontSize;
        IsBold = isBold;
        IsItalic = isItalic;
        IsUnderline = isUnderline;
        HorizontalAlignment = horizontalAlignment;
        BaselineAlignment = baselineAlignment;
    }

    public Color? BackgroundColor
    {
        get;
    }

    public BaselineAlignment? BaselineAlignment
    {
        get;
    }

    public ImmutableFontFamily? FontFamily
    {
        get;
    }

    public double? FontSize
    {
        get;
    }

    public FontColor? ForegroundColor
    {
        get;
    }

    public TextAlignment? HorizontalAlignment
    {
        get;
    }

    public bool? IsBold
    {
        get;
    }

    public bool? IsItalic
    {
        get;
    }

    public bool? IsUnderline
    {
        get;
    }

    public bool Equals(TextStyle? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // All nine attributes must match, with null equal only to null.
        return BackgroundColor.Equals(other.BackgroundColor) &&
            ForegroundColor.Equals(other.ForegroundColor) &&
            BaselineAlignment.Equals(other.BaselineAlignment) &&
            EqualityComparer<ImmutableFontFamily?>.Default.Equals(
                FontFamily,
                other.FontFamily) &&
            FontSize.Equals(other.FontSize) &&
            IsBold.Equals(other.IsBold) &&
            IsItalic.Equals(other.IsItalic) &&
            IsUnderline.Equals(other.IsUnderline) &&
            HorizontalAlignment.Equals(other.HorizontalAlignment);
    }

    public sealed override bool Equals(object? obj) => Equals(obj as TextStyle);

    /// <summary>
    /// Only FontFamily and FontSize are hashed, so styles equal under Equals hash alike, while
    /// styles that differ only in color, weight or alignment share a hash.
    /// </summary>
    public sealed override int GetHashCode() => HashCode.Combine(FontFamily, FontSize);

    public bool IsDataEqual(TextStyle? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // Without the TextStyle flag in config, any two non-null styles count as equal; with it,
        // the full Equals check applies.
        if ((config & ContentConfig.TextStyle) != ContentConfig.TextStyle)
        {
            return true;
        }

        return Equals(other);
    }

    /// <summary>
    /// This method and WithHorizontalAlignment take a non-nullable value, so they cannot clear
    /// their attribute, while the other With methods accept null to unset theirs.
    /// </summary>
    public TextStyle WithBaselineAlignment(BaselineAlignment baselineAlignment) =>
        new(
            BackgroundColor,
            ForegroundColor,
            FontFamily,
            FontSize,
            IsBold,
            IsItalic,
            IsUnderline,
            HorizontalAlignment,
            baselineAlignment);

    public TextStyle WithFontFamily(ImmutableFontFamily? fontFamily) =>
        new(
            BackgroundColor,
            ForegroundColor,
            fontFamily,
            FontSize,
            IsBold,
            IsItalic,
            IsUnderline,
            HorizontalAlignment,
            BaselineAlignment);

    public TextStyle WithFontSize(double? fontSize) =>
        new(
            BackgroundColor,
            ForegroundColor,
            FontFamily,
            fontSize,
            IsBold,
            IsItalic,
            IsUnderline,
            HorizontalAlignment,
            BaselineAlignment);

    public TextStyle WithForegroundColor(FontColor? color) =>
        new(
            BackgroundColor,
            color,
            FontFamily,
            FontSize,
            IsBold,
            IsItalic,
            IsUnderline,
            HorizontalAlignment,
            BaselineAlignment);

    public TextStyle WithHorizontalAlignment(TextAlignment horizontalAlignment) => new(
        BackgroundColor,
        ForegroundColor,
        FontFamily,
        FontSize,
        IsBold,
        IsItalic,
        IsUnderline,
        horizontalAlignment,
        BaselineAlignment);

    public TextStyle WithIsBold(bool? isBold) => new(
        BackgroundColor,
        ForegroundColor,
        FontFamily,
        FontSize,
        isBold,
        IsItalic,
        IsUnderline,
        HorizontalAlignment,
        BaselineAlignment);

    public TextStyle WithIsItalic(bool? isItalic) => new(
        BackgroundColor,
        ForegroundColor,
        FontFamily,
        FontSize,
        IsBold,
        isItalic,
        IsUnderline,
        HorizontalAlignment,
        BaselineAlignment);

    public TextStyle WithUnderline(bool? isUnderline) => new(
        BackgroundColor,
        ForegroundColor,
        FontFamily,
        FontSize,
        IsBold,
        IsItalic,
        isUnderline,
        HorizontalAlignment,
        BaselineAlignment);

    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<TextStyle>
    {
        protected override void Configure()
        {
            // Member numbers identify values in stored data. Numbers 1, 2 and 8 are registered as
            // migration values rather than as properties and are only read in Migrate.
            SkipConstructor = true;
            RegisterMember(0u, nameof(BackgroundColor));
            RegisterMigration<Color?>(1u);
            RegisterMigration<Maybe<LegacySerializedWpfFontFamily>>(
                2u);
            RegisterMember(3u, nameof(FontSize));
            RegisterMember(4u, nameof(IsBold));
            RegisterMember(5u, nameof(IsItalic));
            RegisterMember(6u, nameof(IsUnderline));
            RegisterMember(
                7u,
                nameof(HorizontalAlignment));
            RegisterMigration<Maybe<ImmutableFontFamily>>(8u);
            RegisterMember(9u, nameof(BaselineAlignment));
            RegisterMember(10u, nameof(ForegroundColor));
            RegisterMember(11u, nameof(FontFamily));
        }

        protected override void Migrate(Dratanor.Serialization.Composites.IMigrationMessage message)
        {
            // When FontFamily (member 11) is absent, the legacy font family in member 2 fills it,
            // mapped to an ImmutableFontFamily built from its Source; an empty Maybe gives null.
            if (message.IsExplicitlySet(2u) &&
                !message.IsExplicitlySet(11u))
            {
                message.OverwriteValue(
                    11u,
                    message
                        .GetMemberValue<Maybe<LegacySerializedWpfFontFamily>>(
                            2u)
                        .GetValueOrDefault()
                        ?.Pipe(x => new ImmutableFontFamily(x.Source)));
            }

            // The same fallback applies to member 8, whose value already has the current
            // font-family type.
            if (message.IsExplicitlySet(8u) &&
                !message.IsExplicitlySet(11u))
            {
                message.OverwriteValue(
                    11u,
                    message.GetMemberValue<Maybe<ImmutableFontFamily>>(
                            8u)
                        .GetValueOrDefault());
            }

            // Gives BaselineAlignment (member 9) null as its migration default.
            message.SetMigrationDefaultValue(9u, null);

            // When ForegroundColor (member 10) is absent, member 1 must be present or migration
            // throws InvalidOperationException. Its Color is then wrapped with
            // FontColor.FromColor, and a null Color stays null.
            if (!message.IsExplicitlySet(10u))
            {
                if (!message.IsExplicitlySet(1u))
                {
                    throw new InvalidOperationException("Cannot migrate when the field number '1' is missing");
                }

                message.OverwriteValue(
                    10u,
                    message.GetMemberValue<Color?>(1u)
                        .Pipe(x => x is { } color ? FontColor.FromColor(color) : (FontColor?)null));
            }
        }
    }
}
