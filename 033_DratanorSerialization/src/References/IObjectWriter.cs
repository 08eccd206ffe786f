using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.References;

/// <summary>
/// Writes reference pointers and, at the end, the objects they point to.
/// </summary>
public interface IObjectWriter
{
    void WriteAll();

    void WriteObject(object? value, DynamicResolver resolver);

    void WriteObject(object? value, ISerializer serializer);
}
