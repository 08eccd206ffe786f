using Dratanor.Oak.Core.SyntaxStructure;
using System.Windows.Media;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// Represents an immutable color value.
	/// </summary>
	public sealed class StaticColorValue : ISyntaxPropertyValue<Color>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StaticColorValue"/> class.
		/// </summary>
		/// <param name="color">
		/// The immutable color attribute.
		/// </param>
		public StaticColorValue(Color color)
		{
			Color = color;
		}

		/// <summary>
		/// Gets the immutable color attribute.
		/// </summary>
		/// <value>
		/// The immutable color attribute.
		/// </value>
		public Color Color { get; }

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
		public Color ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			// The inherited value and context are ignored, so this color always overrides whatever
			// the chain would give.
			return Color;
		}
	}
}
