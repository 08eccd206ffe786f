/*
 * Extends a property value with a Validate check against the ambient context that reports whether
 * the value passes.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPropertyValidationValue<TValue> : ISyntaxPropertyValueBase<TValue>
{
    bool Validate(ISyntaxAmbientContext ambientContext);
}
