/*
 * Configures composite serialization of Vector2 as two float members, X at index 0 and Y at index
 * 1, with SkipConstructor set.
 */
using Dratanor.Serialization.Composites;

using System.Numerics;

namespace Dratanor.Library.Extensions;

public class Vector2Serializer : CompositeSerializer<Vector2>
{
    protected override void Configure()
    {
        this.SkipConstructor = true;
        this.RegisterMember<float>(0, nameof(Vector2.X));
        this.RegisterMember<float>(1, nameof(Vector2.Y));
    }
}
