using Dratanor.Oak.Core.SyntaxStructure;
using System;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// Property value that blends and inner value with a blender.
	/// </summary>
	/// <typeparam name="TValue">
	/// The type of the value.
	/// </typeparam>
	public sealed class BlendedPropertyValue<TValue> : ISyntaxPropertyValue<TValue>
	{
		/// <summary>
		/// The blender.
		/// </summary>
		private readonly ISyntaxPropertyValueBlender<TValue> _blender;

		/// <summary>
		/// The value.
		/// </summary>
		private readonly TValue _value;

		/// <summary>
		/// Initializes a new instance of the <see cref="BlendedPropertyValue{TValue}"/> class.
		/// </summary>
		/// <param name="blender">
		/// The blender.
		/// </param>
		/// <param name="value">
		/// The value.
		/// </param>
		public BlendedPropertyValue(ISyntaxPropertyValueBlender<TValue> blender, TValue value)
		{
			_blender = blender ?? throw new ArgumentNullException(nameof(blender));
			_value = value;
		}

		/// <summary>
		/// Resolves the value.
		/// </summary>
		/// <param name="ambientContext">
		/// The ambient context.
		/// </param>
		/// <param name="chainedProperty">
		/// The chained property.
		/// </param>
		/// <param name="properties">
		/// The properties.
		/// </param>
		/// <param name="calculations">
		/// The calculations.
		/// </param>
		/// <returns>
		/// The resolved value.
		/// </returns>
		public TValue ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<TValue> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			// The inherited value is resolved first and then blended with the stored value, which
			// is passed as the second argument; the properties collection is not used.
			var inner = chainedProperty.ResolveValue(ambientContext, calculations);
			return _blender.Blend(inner, _value);
		}
	}
}
