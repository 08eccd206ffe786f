/*
 * A fill pattern defined only by its hatch style: two patterns are equal exactly when their styles
 * match, and the hash agrees with that. The nested serializer skips the constructor and stores
 * Style as member 0.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Contexts
{
  public sealed class HatchPattern : IPattern
  {
    public HatchPattern(HatchStyle style)
    {
      Style = style;
    }

    public HatchStyle Style { get; }

    public override bool Equals(object obj)
    {
      return obj is HatchPattern pattern &&
             Style == pattern.Style;
    }

    public override int GetHashCode()
    {
      return -1755968282 + Style.GetHashCode();
    }

    public override string ToString() => "Hatch pattern";

    public sealed class Serializer : CompositeSerializer<HatchPattern>
    {
      protected override void Configure()
      {
        base.SkipConstructor = true;
        base.RegisterMember<HatchStyle>(0u, nameof(Style));
      }
    }
  }
}
