using Dratanor.Library.Conversion;
using Dratanor.Library.Serializable.References;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.OptionProviders;

/// <summary>
/// Identifies an icon of the <see cref="IconRepository"/> by its index in the catalogue.
/// </summary>
public readonly record struct IconKey(int Index)
{
    public static IconKey FromIndex(int index) => new(index);

    /// <summary>
    /// Older documents stored icons as repository keys made from the icon's number
    /// (<see cref="Key.FromInt32"/>); that number is the index.
    /// </summary>
    public static IconKey FromLegacyKey(Key key)
    {
        ArgumentNullException.ThrowIfNull(key);
        return new(BitConverter.ToInt32(HexConverter.FromHex(key.ToString())));
    }

    public sealed class Serializer : CompositeSerializer<IconKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<int>(0, nameof(Index));
        }
    }
}
