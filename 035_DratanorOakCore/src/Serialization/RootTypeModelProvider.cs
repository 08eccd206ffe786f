/*
 * Hands serialization code a single TypeModel that is fixed when the provider is constructed.
 */
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Serialization;

public sealed class RootTypeModelProvider(TypeModel typeModel) : Dratanor.Serialization.ITypeModelProvider
{
    public TypeModel Model { get; } = typeModel;
}
