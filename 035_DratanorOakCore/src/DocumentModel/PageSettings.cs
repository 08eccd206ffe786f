/*
 * Holds the page size, default font, page colors and optional template connection as an immutable
 * value. The public constructor, and every With method that goes through it, rejects sizes that
 * are not finite or are negative, and rejects placeholder fonts. Empty is built by a private
 * constructor with NaN sizes and an invalid font, so it bypasses those checks. The serializer
 * fills in the font, colors and template connection when older data lacks them.
 */
using System.Linq;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Theming.Colors;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Serialization.Composites;
using comp = Grunt.Chromatics.Colors;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class PageSettings : IEquatable<PageSettings>, IDataEquatable<PageSettings>
{
    public sealed class Serializer : CompositeSerializer<PageSettings>
    {
        protected override void Configure()
        {
            base.RegisterMember<double>(0u, "Width");
            base.RegisterMember<double>(1u, "Height");
            base.RegisterMember<FontFamilyKey>(2u, "DefaultFontFamily");
            base.RegisterMember<PowerPointThemeBaseColorCollection>(3u, "PageColors");
            base.RegisterMember<TemplateConnection>(4u, "TemplateConnection");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Older data without these members gets a Calibri default font, the migrator's default
            // colors and no template connection.
            message.SetMigrationDefaultValue(2u, new FontFamilyKey("Calibri"));
            message.SetMigrationDefaultValue(3u, PageSettingsMigrator.CreateDefaultPageColors());
            message.SetMigrationDefaultValue(4u, null);
        }
    }

    /// <summary>
    /// Only used for Empty. Its NaN sizes and Invalid font would be rejected by the public
    /// constructor.
    /// </summary>
    private PageSettings()
    {
        Width = (Height = double.NaN);
        DefaultFontFamily = FontFamilyKey.Invalid;
        // Builds ten black colors and passes them, together with white, into a new
        // PowerPointThemeBaseColorCollection.
        PageColors = (from _ in System.Linq.Enumerable.Range(0, 10)
                      select comp.Black).ToImmutableArray().Pipe((ImmutableArray<global::Grunt.Chromatics.Color> x) => new PowerPointThemeBaseColorCollection(comp.White, x));
    }

    public PageSettings(double width, double height, FontFamilyKey defaultFont,
        PowerPointThemeBaseColorCollection pageColors, TemplateConnection? templateConnection)
    {
        // The font check runs before the size checks. For example, Empty.WithSize(960, 540) throws
        // here, because Empty carries FontFamilyKey.Invalid.
        if (defaultFont == FontFamilyKey.ResolveFromPresentation || defaultFont == FontFamilyKey.Invalid)
        {
            throw new ArgumentException($"Invalid font family key: [{defaultFont}]. A concrete font must be provided.");
        }

        // Zero is accepted. NaN, positive or negative infinity, and any negative value throw
        // ArgumentException.
        ValidateLength(width);
        ValidateLength(height);

        Width = width;
        Height = height;
        DefaultFontFamily = defaultFont;
        PageColors = pageColors ?? throw new ArgumentNullException(nameof(pageColors));
        TemplateConnection = templateConnection;
    }
    /// <summary>An empty PageSettings instance.</summary>
    public static readonly PageSettings Empty = new PageSettings();

    public FontFamilyKey DefaultFontFamily { get; }

    public double Height { get; }

    public PowerPointThemeBaseColorCollection PageColors { get; }

    public TemplateConnection? TemplateConnection { get; }

    public double Width { get; }

    private static void ValidateLength(double value)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            throw new ArgumentException("The value must be a valid, non-negative double value.", nameof(value));
        }

        if (value < 0.0)
        {
            throw new ArgumentException("The value must be a valid, non-negative double value.", nameof(value));
        }
    }

    public bool Equals(PageSettings? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other == null)
        {
            return false;
        }

        // double.Equals treats NaN as equal to NaN, unlike ==, so Empty's NaN sizes still compare
        // equal to themselves. TemplateConnection is compared with static Equals, under which two
        // nulls match.
        if (other.Width.Equals(Width) && other.Height.Equals(Height) && other.DefaultFontFamily.Equals(DefaultFontFamily)
            && other.PageColors.Equals(PageColors) && Equals(other.TemplateConnection, TemplateConnection))
        {
            return true;
        }

        return false;
    }

    public override bool Equals(object? obj)
    {
        return obj is PageSettings other && Equals(other);
    }

    public IFontFamilySource GetFontFamilySource()
    {
        return new FontFamilySource(DefaultFontFamily, DefaultFontFamily);
    }

    public override int GetHashCode()
    {
        // TemplateConnection is left out of the hash. This is still consistent with Equals, since
        // settings that are equal also match on every hashed field.
        return HashCode.Combine(Width, Height, DefaultFontFamily, PageColors);
    }

    public bool IsDataEqual(PageSettings? other)
    {
        return Equals(other);
    }

    /// <summary>
    /// All With methods go through the validating constructor. For example, calling WithFontFamily
    /// on Empty throws because Empty's width is NaN.
    /// </summary>
    public PageSettings WithSize(double width, double height)
    {
        return new PageSettings(width, height, DefaultFontFamily, PageColors, TemplateConnection);
    }

    public PageSettings WithTemplateConnection(TemplateConnection templateConnection)
    {
        return new PageSettings(Width, Height, DefaultFontFamily, PageColors, templateConnection);
    }

    public PageSettings WithPageColors(PowerPointThemeBaseColorCollection pageColors)
    {
        return new PageSettings(Width, Height, DefaultFontFamily, pageColors, TemplateConnection);
    }

    public PageSettings WithFontFamily(FontFamilyKey fontFamily)
    {
        return new PageSettings(Width, Height, fontFamily, PageColors, TemplateConnection);
    }
}
