using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Bindings;

/// <summary>
/// How a type is bound to its serializers: by its own type, dynamically or to one serializer.
/// </summary>
internal interface IBinding
{
    IResolver GetResolver();
}
