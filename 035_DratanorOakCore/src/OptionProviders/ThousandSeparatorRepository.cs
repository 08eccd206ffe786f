/*
 * Holds the thousand-separator choices and resolves them by key. A static constructor builds four
 * fixed definitions and a shared instance keyed by their Id. Static properties expose each
 * definition, and each instance does lookup and validation against the dictionary passed to its
 * constructor.
 */
using System.Collections.Immutable;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.OptionProviders;

public record ThousandSeparatorDefinition(Key Id, string Name, string ThousandSeparator);

public sealed class ThousandSeparatorRepository(
  ImmutableDictionary<Key, ThousandSeparatorDefinition> separators
)
   : IThousandSeparatorRepository
, ISyntaxExternalReferenceResolver<Key, ThousandSeparatorDefinition>
{
  private static readonly ThousandSeparatorRepository s_instance;
  private static readonly ThousandSeparatorDefinition s_separatorComma ;
  private static readonly ThousandSeparatorDefinition s_separatorNone  ;
  private static readonly ThousandSeparatorDefinition s_separatorPeriod;
  private static readonly ThousandSeparatorDefinition s_separatorSpace ;

  private readonly ImmutableDictionary<Key, ThousandSeparatorDefinition> _separators = separators;

  /// <summary>
  /// The fields are assigned here in a set order so that s_instance is built only after all four
  /// definitions exist; as inline initializers they would run in declaration order, with s_instance
  /// first.
  /// </summary>
  static ThousandSeparatorRepository()
  {
    s_separatorNone = new(Key.FromInt32(0), "(None)", string.Empty);
    // Space uses a no-break space (U+00A0), so grouped digits stay together on one line.
    s_separatorSpace= new(Key.FromInt32(1), "(Space)", "\u00a0"   );
    s_separatorComma= new(Key.FromInt32(2), ","      , ","        );
    s_separatorPeriod = new(Key.FromInt32(3), "."    , "."        );
    s_instance = new(ImmutableArray.Create(s_separatorNone, s_separatorSpace, s_separatorComma, s_separatorPeriod).ToImmutableDictionary(x => x.Id));
  }

  public static ThousandSeparatorDefinition Comma       => s_separatorComma;
  public static Key                         DefaultKey  => Default.Id      ;
  /// <summary>
  /// Default and None are the same definition, so DefaultKey is key 0.
  /// </summary>
  public static ThousandSeparatorDefinition Default     => s_separatorNone ;
  public static ThousandSeparatorRepository Instance    => s_instance      ;
  public static ThousandSeparatorDefinition None        => s_separatorNone ;
  public static ThousandSeparatorDefinition Period      => s_separatorPeriod;
  public static ThousandSeparatorDefinition Space       => s_separatorSpace;

  public ThousandSeparatorDefinition ResolveReference(Key key)
  {
    // The indexer throws KeyNotFoundException for an unknown key; call ValidateReference first
    // when the key may not exist.
    return _separators[key];
  }

  public IEnumerable<ThousandSeparatorDefinition> Separators => _separators.Values;

  public bool ValidateReference(Key key)
  {
    return _separators.ContainsKey(key);
  }
}
