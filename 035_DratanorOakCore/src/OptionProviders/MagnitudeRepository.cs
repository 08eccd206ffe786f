using System.Collections.Immutable;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

/// <summary>
/// Holds the magnitudes a number format can scale by, with the keys of the magnitude options: the magnitude is the
/// exponent applied to the value, so thousands (-3) shows 12,000 as 12 and percent (2) shows 0.25 as 25. The default
/// is no magnitude.
/// </summary>
public sealed class MagnitudeRepository(ImmutableArray<MagnitudeDefinition> magnitudes) : IMagnitudeRepository
{
    private readonly ImmutableDictionary<Key, MagnitudeDefinition> _magnitudes = magnitudes.ToImmutableDictionary(x => x.Id);

    static MagnitudeRepository()
    {
        ImmutableArray<MagnitudeDefinition> magnitudes =
        [
            new(Key.FromInt32(0), "Percent", "×10⁻²", 2),
            new(Key.FromInt32(1), "No magnitude", "×1", 0),
            new(Key.FromInt32(2), "Thousands", "×10³", -3),
            new(Key.FromInt32(3), "Millions", "×10⁶", -6),
            new(Key.FromInt32(4), "Billions", "×10⁹", -9),
        ];
        Default = magnitudes[1];
        Instance = new(magnitudes);
    }

    public static MagnitudeDefinition Default { get; }

    public static MagnitudeRepository Instance { get; }

    public IEnumerable<MagnitudeDefinition> Magnitudes => magnitudes;

    /// <summary>
    /// Throws KeyNotFoundException for an unknown key; call ValidateReference first when the key comes from stored
    /// data.
    /// </summary>
    public MagnitudeDefinition ResolveReference(Key key) => _magnitudes[key];

    public bool ValidateReference(Key key) => _magnitudes.ContainsKey(key);
}
