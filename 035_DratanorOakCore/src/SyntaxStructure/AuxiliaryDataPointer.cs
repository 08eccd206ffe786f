/*
 * A data pointer for auxiliary content that yields no data and resolves to no other pointer, so
 * callers always receive null from both methods.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class AuxiliaryDataPointer : IDataPointer
{
    public static readonly AuxiliaryDataPointer Instance = new();

    private AuxiliaryDataPointer()
    {
    }

    public Text? GetData(ISyntaxAmbientContext ambientContext) => null;

    public IDataPointer? Resolve(ISyntaxNodePath path, DataPointerConstraint constraint) => null;
}
