/*
 * Converts a value of the source type into the target value type.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPropertyValueConverter<TSourceValue, TValue>
{
    TValue Convert(TSourceValue sourceValue);
}
