/*
 * Holds a type identifier string read from the stream and resolves it to a Type on first use
 * through the supplied ITypeAnalyzer, keeping the result.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.References;

public sealed class DynamicType
{
    private readonly string _typeIdentifier;
    private Type? _cachedType;

    public DynamicType(string typeIdentifier)
    {
        ArgumentNullException.ThrowIfNull(typeIdentifier);
        _typeIdentifier = typeIdentifier;
    }

    [RequiresUnreferencedCode("Type.GetType(string) may not be able to find the type")]
    public Type FindType(ITypeAnalyzer typeAnalyzer)
    {
        ArgumentNullException.ThrowIfNull(typeAnalyzer);

        // After one successful lookup, later calls return the cached Type and ignore whichever
        // analyzer they pass.
        if (_cachedType != null)
        {
            return _cachedType;
        }

        _cachedType = typeAnalyzer.FindType(_typeIdentifier);
        return _cachedType;
    }
}
