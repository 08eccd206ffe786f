using Dratanor.Serialization.Composites;

namespace Dratanor.Foundation
{
    public partial struct Maybe<T>
    {
        public sealed class Serializer : CompositeSerializer<Maybe<T>>
        {
            protected override void Configure()
            {
                // No constructor runs on load, so a stored null value yields Empty without an
                // exception.
                SkipConstructor = true;

                RegisterMember<T>(0, nameof(_value));
            }
        }
    }
}
