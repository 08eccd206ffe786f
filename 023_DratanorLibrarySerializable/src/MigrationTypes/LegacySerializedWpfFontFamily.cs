using Dratanor.Serialization.Composites;

namespace Dratanor.Library.Serializable.MigrationTypes;

/// <summary>
/// A font family in the form older files stored it: the name the WPF family was made from. It is
/// only read, so that migrations can turn it into an ImmutableFontFamily.
/// </summary>
public sealed class LegacySerializedWpfFontFamily
{
    private string _source;

    public string Source => _source;

    public sealed class Serializer : CompositeSerializer<LegacySerializedWpfFontFamily>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(_source));
        }
    }
}
