/*
 * Bundles an ambient context, calculation results and a property collection, and offers typed set
 * and resolve operations over them. Each setter returns a SyntaxPropertyResolver, so calls can be
 * chained.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPropertyResolver
{
	ISyntaxAmbientContext AmbientContext { get; }
	ISyntaxCalculationResultCollection Calculations { get; }
	ISyntaxPropertyCollection Properties { get; }

	SyntaxPropertyResolver SetProperty<TProperty, TValue>(
		ISyntaxPropertyValue<TValue> propertyValue, ISyntaxNodeSelector? selector)
		where TProperty : ISyntaxProperty<TValue>;

	/// <summary>
	/// Takes a plain value rather than a property value object; the selector may be null.
	/// </summary>
	SyntaxPropertyResolver SetProperty<TProperty, TValue>(TValue value,
		ISyntaxNodeSelector? selector)
		where TProperty : ISyntaxProperty<TValue>;

	/// <summary>
	/// Takes a validation value, which exposes Validate against an ambient context.
	/// </summary>
	SyntaxPropertyResolver TrySetProperty<TProperty, TValue>(
		ISyntaxPropertyValidationValue<TValue> propertyValue,
		ISyntaxNodeSelector? selector)
		where TProperty : ISyntaxProperty<TValue>;

	/// <summary>
	/// Takes only a path; ResolvePropertyValue below also takes an origin threshold and returns the
	/// resolved wrapper instead of the bare value.
	/// </summary>
	TValue ResolveValue<TValue, TProperty>(ISyntaxNodePath path)
		where TProperty : ISyntaxProperty<TValue>;

	ResolvedPropertyValue<TValue> ResolvePropertyValue<TValue, TProperty>(
		ISyntaxNodePath path, PropertyOrigin threshold)
		where TProperty : ISyntaxProperty<TValue>;

	/// <summary>
	/// Reads the data value at a path as Text, narrowed by a data pointer constraint.
	/// </summary>
	Text GetDataValue(ISyntaxNodePath path, DataPointerConstraint constraint);
}
