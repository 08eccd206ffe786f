using System.Collections.Immutable;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

/// <summary>
/// Holds the decimal symbols a number format can use, period (the default, key 0) and comma (key 1), in the order in
/// which they are offered.
/// </summary>
public sealed class DecimalSymbolRepository(ImmutableArray<DecimalSymbolDefinition> symbols) : IDecimalSymbolRepository
{
    private readonly ImmutableDictionary<Key, DecimalSymbolDefinition> _symbols = symbols.ToImmutableDictionary(x => x.Id);

    static DecimalSymbolRepository()
    {
        Period = new(Key.FromInt32(0), ".", ".");
        Comma = new(Key.FromInt32(1), ",", ",");
        Instance = new([Period, Comma]);
    }

    public static DecimalSymbolDefinition Comma { get; }

    public static DecimalSymbolDefinition Default => Period;

    public static DecimalSymbolRepository Instance { get; }

    public static DecimalSymbolDefinition Period { get; }

    public IEnumerable<DecimalSymbolDefinition> Symbols => symbols;

    /// <summary>
    /// Throws KeyNotFoundException for an unknown key; call ValidateReference first when the key comes from stored
    /// data.
    /// </summary>
    public DecimalSymbolDefinition ResolveReference(Key key) => _symbols[key];

    public bool ValidateReference(Key key) => _symbols.ContainsKey(key);
}
