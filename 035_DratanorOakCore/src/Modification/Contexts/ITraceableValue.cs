/*
 * Pairs a value with the PropertyOrigin it came from. WithOrigin and WithValue return a traceable
 * value built from the given origin or value.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ITraceableValue<TValue>
{
    PropertyOrigin Origin { get; }
    TValue Value { get; }

    ITraceableValue<TValue> WithOrigin(PropertyOrigin origin);
    ITraceableValue<TValue> WithValue(TValue value);
}
