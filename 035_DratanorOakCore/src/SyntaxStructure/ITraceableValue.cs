/*
 * A value paired with its property origin; WithValue and WithOrigin return a traceable value built
 * from the given value or origin.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ITraceableValue<TValue>
{
	PropertyOrigin Origin { get; }
	TValue Value { get; }
	ITraceableValue<TValue> WithValue(TValue value);
	ITraceableValue<TValue> WithOrigin(PropertyOrigin origin);
}
