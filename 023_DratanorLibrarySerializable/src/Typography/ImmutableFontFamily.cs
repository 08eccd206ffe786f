using System;
using System.Globalization;
using System.Linq;
using System.Windows.Markup;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Library.Serializable.Typography;

/// <summary>
/// A font family known by its name. Families are equal when their invariant names are, without
/// regard to case. The WPF family is made only when asked for.
/// </summary>
public sealed class ImmutableFontFamily : IEquatable<ImmutableFontFamily>
{
    public static ImmutableFontFamily Default { get; } = new("Calibri");

    private System.Windows.Media.FontFamily _underlying;

    public ImmutableFontFamily(string name)
    {
        InvariantName = name ?? throw new ArgumentNullException(nameof(name));
    }

    public ImmutableFontFamily(System.Windows.Media.FontFamily fontFamily)
    {
        _underlying = fontFamily ?? throw new ArgumentNullException(nameof(fontFamily));
        InvariantName = fontFamily.Source;
    }

    public string InvariantName { get; }

    public string Source => InvariantName;

    public System.Windows.Media.FontFamily UnderlyingFontFamily => _underlying ??= new System.Windows.Media.FontFamily(InvariantName);

    /// <summary>The family's name in the given culture, or its invariant name when it has none.</summary>
    public string GetName(CultureInfo culture)
    {
        if (_underlying == null)
            return InvariantName;

        var names = _underlying.FamilyNames;
        if (names.TryGetValue(XmlLanguage.GetLanguage(culture.IetfLanguageTag), out var name))
            return name;
        return names.Values.FirstOrDefault() ?? InvariantName;
    }

    public bool Equals(ImmutableFontFamily other)
        => other != null && string.Equals(InvariantName, other.InvariantName, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object obj) => Equals(obj as ImmutableFontFamily);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(InvariantName);

    public override string ToString() => InvariantName;

    /// <summary>
    /// Writes the family as its invariant name, as text styles store their font family.
    /// </summary>
    public sealed class Serializer : ISerializer<ImmutableFontFamily>
    {
        public WireType WireType => WireType.LengthDelimited;

        public IMetaObject Read(IReader reader, IReaderServices services)
            => new SimpleMetaObject(new ImmutableFontFamily(reader.ReadString()));

        public void Write(object value, IWriter writer, IWriterServices services)
            => writer.WriteString(((ImmutableFontFamily)value).InvariantName);
    }
}
