using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Resolve returns another pointer, so pointers can be resolved before data is read.
/// </summary>
public interface IDataPointer
{
    /// <summary>
    /// Get data from this instance using supplied ambient context
    /// </summary>
    Text GetData(ISyntaxAmbientContext ambientContext);

    /// <summary>
    /// Resolve this pointer against the supplied path and constraint
    /// </summary>
    IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint);
}
