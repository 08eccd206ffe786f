/*
 * Stores syntax properties keyed by property type and resolves them for a node path. Each of the
 * three resolve methods takes the same path, ambient context, calculation results and origin
 * threshold, and they differ only in the shape of the result: a traceable value, a property value
 * object, or a resolved property value.
 */
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPropertyCollection
{
	ITraceableValue<TValue> ResolveContainer
		<TValue, TProperty>(
			ISyntaxNodePath path,
			ISyntaxAmbientContext ambientContext,
			ISyntaxCalculationResultCollection calculations,
			PropertyOrigin threshold)
		where TProperty : ISyntaxProperty<TValue>;

	ISyntaxPropertyValueBase<TValue> ResolveProperty
		<TValue, TProperty>(
			ISyntaxNodePath path,
			ISyntaxAmbientContext ambientContext,
			ISyntaxCalculationResultCollection calculations,
			PropertyOrigin threshold)
		where TProperty : ISyntaxProperty<TValue>;

	ResolvedPropertyValue<TValue> ResolvePropertyValue
		<TValue, TProperty>(
			ISyntaxNodePath path,
			ISyntaxAmbientContext ambientContext,
			ISyntaxCalculationResultCollection calculations,
			PropertyOrigin threshold)
		where TProperty : ISyntaxProperty<TValue>;

	/// <summary>
	/// Stores a property value object rather than a plain value, optionally scoped by a node
	/// selector that may be null, and returns a property collection.
	/// </summary>
	ISyntaxPropertyCollection SetProperty<TProperty, TValue>(
		ISyntaxPropertyValueBase<TValue> value,
		ISyntaxNodeSelector? selector)
		where TProperty : ISyntaxProperty<TValue>;
}
