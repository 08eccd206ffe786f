using Dratanor.Serialization.Resolvers;
namespace Dratanor.Serialization;

/// <summary>
/// A serializer that resolves its inner serializers once, when the type model first hands it out.
/// </summary>
public interface IConfigurableSerializer
{
    bool IsConfigured { get; }

    void Configure(ResolverContainer resolverContainer);
}
