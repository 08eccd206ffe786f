/*
 * Combines a base value and a top value into one value of the same type.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPropertyValueBlender<TValue>
{
    TValue Blend(TValue baseValue, TValue topValue);
}
