/*
 * Describes a styling target that covers every cell. All instances compare equal and share one
 * constant hash code. The selector matches nodes carrying a cell annotation. The serializer
 * registers no members, because the type holds no state.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling
{
	public sealed class AllCellsCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
	{
		public bool Equals(IStaticCustomizationTarget? other) {
			if (other == this) {
				return true;
			}

			if (other is null) {
				return false;
			}

			// With no state to compare, any other instance of this type is equal, which matches
			// the fixed hash code.
			return other is AllCellsCustomizationTarget;
		}

		/// <inheritdoc />
		public override bool Equals(object? obj) {
			if (obj == this) {
				return true;
			}

			if (obj is null) {
				return false;
			}

			return obj is IStaticCustomizationTarget target && Equals(target);
		}

		public override int GetHashCode() {
			return -843132813;
		}

		public ISyntaxNodeSelector GetSelector() {
			return new AnnotationTypeSelector<CellSyntaxAnnotation>();
		}

		public bool IsSubsetOf(IStaticCustomizationTarget target) {
			// Only another all-cells target contains this one, so a column target passed here
			// yields false.
			return target is AllCellsCustomizationTarget;
		}

		public sealed class Serializer : CompositeSerializer<AllCellsCustomizationTarget>
		{
			protected override void Configure() {
				this.SkipConstructor = true;
			}
		}
	}
}
