/*
 * Abstract base for a serializer registration: it reports the serializer's type and supplies an
 * instance of it.
 */
namespace Dratanor.Serialization;

internal abstract class Registration
{
    internal abstract Type SerializerType { get; }

    protected Registration()
    {
        // Prevent other implementations
    }

    internal abstract ISerializer GetSerializer();
}
