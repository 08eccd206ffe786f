/*
 * Wraps a factory delegate as a serializer registration whose serializer is created on first
 * request and cached. A null result is not cached, so the factory runs again.
 */
namespace Dratanor.Serialization;

internal sealed class FactoryRegistration<TSerializer> : Registration
    where TSerializer : class, ISerializer
{
    private readonly Func<TSerializer> _instanceCreator;

    private ISerializer _instance;

    public FactoryRegistration(Func<TSerializer> instanceCreator)
    {
        ArgumentNullException.ThrowIfNull(instanceCreator);

        _instanceCreator = instanceCreator;

        SerializerType = typeof(TSerializer);
    }

    /// <summary>
    /// Fixed to the generic argument, not to the runtime type of the created instance.
    /// </summary>
    internal override Type SerializerType { get; }
    internal override ISerializer GetSerializer()
    {
        return _instance ??= _instanceCreator();
    }
}
