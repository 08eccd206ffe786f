/*
 * Describes the chart's gridlines as a customization target with no state of its own. The selector
 * from GetSelector matches syntax nodes annotated with GridlineAnnotation. Equality, subset checks
 * and hashing all treat any two instances as the same target.
 */
namespace Dratanor.Oak.Core.Modification.Styling
{
	using System;
	using Dratanor.Oak.Core.Modification.Contexts;
	using Dratanor.Oak.Core.SyntaxStructure;
	using Dratanor.Oak.Core.SyntaxStructure.Annotations;
	using Dratanor.Oak.Core.SyntaxStructure.Selectors;

	/// <summary>
	/// An <see cref="IStaticCustomizationTarget"/> that encapsulates a selector for gridlines. 
	/// </summary>
	public sealed class GridlinesCustomizationTarget
		: IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
	{
		/// <inheritdoc />
		public bool Equals(IStaticCustomizationTarget other)
		{
			if (other == this)
				return true;
			// Instances carry no fields, so any other GridlinesCustomizationTarget counts as
			// equal; a null argument returns false.
			return other is GridlinesCustomizationTarget;
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
				return true;
			// Objects that are not IStaticCustomizationTarget, including null, are never equal.
			if (obj is IStaticCustomizationTarget other)
				return this.Equals(other);
			return false;
		}

		/// <inheritdoc />
		public ISyntaxNodeSelector GetSelector()
		{
			// A new selector is built on each call.
			return new AnnotationTypeSelector<GridlineAnnotation>();
		}

		/// <inheritdoc />
		public bool IsSubsetOf(IStaticCustomizationTarget target)
		{
			// Only another gridlines target contains this one.
			return target is GridlinesCustomizationTarget;
		}

		/// <summary>
		/// Serializer for <see cref="GridlinesCustomizationTarget"/>.
		/// </summary>
		public sealed class Serializer
			: Dratanor.Serialization.Composites.CompositeSerializer<GridlinesCustomizationTarget>
		{
			/// <inheritdoc />
			protected override void Configure()
			{
				this.SkipConstructor = true;
			}
		}

		public override int GetHashCode()
		{
			// A fixed hash matches Equals, where all instances are equal.
			var hashCode = -1212111560;
			return hashCode;
		}
	}
}
