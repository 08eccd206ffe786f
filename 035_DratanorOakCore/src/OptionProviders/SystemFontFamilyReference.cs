using System.Globalization;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.Core.OptionProviders;

/// <summary>
/// A font family installed on the system (or used by the presentation), keyed by its invariant
/// name and shown by its name in the current UI culture.
/// </summary>
public sealed record SystemFontFamilyReference(ImmutableFontFamily FontFamily, FontFamilyKey Key, string DisplayName) : IFontFamilyReference
{
    public static SystemFontFamilyReference Create(ImmutableFontFamily fontFamily) =>
        new(fontFamily, FontFamilyKey.Create(fontFamily), fontFamily.GetName(CultureInfo.CurrentUICulture));
}
