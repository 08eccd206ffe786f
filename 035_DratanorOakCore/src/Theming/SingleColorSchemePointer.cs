/*
 * Wraps one color pointer as a scheme pointer; equality with another SingleColorSchemePointer
 * delegates to ColorPointer.Equals. The nested Serializer stores ColorPointer as member 0 and
 * skips the constructor when reading.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming
{
    public sealed class SingleColorSchemePointer : IColorSchemePointer
    {
        public SingleColorSchemePointer(IColorPointer colorPointer)
        {
            // Unlike SingleColorScheme, this constructor accepts null without throwing.
            ColorPointer = colorPointer;
        }

        public IColorPointer ColorPointer { get; }

        public bool Equals(IColorSchemePointer other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is null)
            {
                return false;
            }

            // Pointers of any other scheme type are never equal to this one.
            return other is SingleColorSchemePointer colorSchemePointer && Equals(colorSchemePointer);
        }

        public bool Equals(SingleColorSchemePointer other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Equality is decided by the wrapped pointer's own Equals, so two wrappers around
            // equal pointers are equal.
            return ColorPointer.Equals(other.ColorPointer);
        }

        public sealed class Serializer : CompositeSerializer<SingleColorSchemePointer>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<IColorPointer>(0, nameof(ColorPointer));
            }
        }
    }
}
