/*
 * A pattern described only by its hatch style. Two instances are equal when their styles match,
 * and the hash adds a fixed constant to the style's hash, so equal patterns hash alike. The nested
 * serializer records the style under member id 0.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Values
{
    public sealed class HatchPattern : IPattern
    {
        public HatchPattern(Dratanor.Elements.Primitives.HatchStyle style)
        {
            Style = style;
        }

        public Dratanor.Elements.Primitives.HatchStyle Style { get; }

        public override bool Equals(object obj)
        {
            return obj is HatchPattern hatchPattern && Style == hatchPattern.Style;
        }

        public override int GetHashCode()
        {
            return -1755968282 + Style.GetHashCode();
        }

        public override string ToString()
        {
            return "Hatch pattern";
        }

        #region Serializer

        public sealed class Serializer : CompositeSerializer<HatchPattern>
        {
            protected override void Configure()
            {
                base.SkipConstructor = true;

                // Style is written under member id 0u, so data already serialized depends on this
                // id staying the same.
                base.RegisterMember<Dratanor.Elements.Primitives.HatchStyle>(0u, nameof(HatchPattern.Style));
            }
        }
        #endregion
    }
}
