/*
 * Maps a type to a text identifier made of its full name and assembly simple name, and maps such
 * identifiers back to types.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization.Resolvers;

internal sealed class AssemblyQualifiedTypeAnalyzer : ITypeAnalyzer
{
    public string FindTypeIdentifier(Type type)
    {
        ArgumentNullException.ThrowIfNull(type);

        string assemblyName = type.Assembly.GetName().Name!;
        // For type Ns.Foo in assembly Lib the result is "Ns.Foo, Lib", with no version, culture or
        // key token.
        string assemblyQualifiedTypeName = type.FullName! + ", " + assemblyName;
        return assemblyQualifiedTypeName;
    }
    [RequiresUnreferencedCode("Type.GetType(string) may not be able to find the type")]
	public Type FindType(string typeIdentifier)
    {
        ArgumentNullException.ThrowIfNull(typeIdentifier);

        // Passing false makes a failed lookup return null, which becomes a SerializationException.
        Type? type = Type.GetType(typeIdentifier, false);
        if (type == null)
        {
            throw new SerializationException($"Could not create a type from the type identifier '{typeIdentifier}'.");
        }
        return type;
    }
}
