using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization.Resolvers;

/// <summary>
/// Names a type for the stream and finds it again from that name.
/// </summary>
public interface ITypeAnalyzer
{
    string FindTypeIdentifier(Type type);

    [RequiresUnreferencedCode("Type.GetType(string) may not be able to find the type")]
    Type FindType(string typeIdentifier);
}
