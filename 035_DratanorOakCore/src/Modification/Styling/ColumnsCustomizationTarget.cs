/*
 * Targets only the cells in a chosen set of columns. GetSelector joins a cell-annotation selector
 * and a column selector in an AllSelector. Equality compares the key sets regardless of order.
 * IsSubsetOf treats the all-cells target as containing every column target.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

#nullable enable

namespace Dratanor.Oak.Core.Modification.Styling
{
	public sealed class ColumnsCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
	{
		private readonly ImmutableHashSet<StructureDimensionKey> _columnKeys;

		public ColumnsCustomizationTarget(ImmutableHashSet<StructureDimensionKey> columnKeys) {
			// A null set is rejected here, so later set operations can rely on the field being
			// present.
			_columnKeys = columnKeys ?? throw new ArgumentNullException(nameof(columnKeys));
		}

		public ImmutableHashSet<StructureDimensionKey> ColumnKeys => _columnKeys;

		/// <summary>
		/// Plain set inclusion: {A} is a subset of {A, B}, but {A, B} is not a subset of {A}. An
		/// empty set is a subset of any column target.
		/// </summary>
		private bool IsSubsetOf(ColumnsCustomizationTarget target) => _columnKeys.IsSubsetOf(target._columnKeys);

		internal bool ContainsColumn(StructureDimensionKey key) => _columnKeys.Contains(key);

		public bool Equals(IStaticCustomizationTarget? other) {
			if (other == this) {
				return true;
			}

			if (other is null) {
				return false;
			}

			if (other is not ColumnsCustomizationTarget target) {
				return false;
			}

			// SetEquals ignores order, so {A, B} equals {B, A}.
			return this.ColumnKeys.SetEquals(target.ColumnKeys);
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
			int hash = -98474321;
			foreach (StructureDimensionKey key in ColumnKeys) {
				// XOR does not depend on order, so sets that enumerate in different orders still
				// hash alike, which keeps the hash in step with SetEquals. An empty set hashes to
				// the seed.
				hash ^= key.GetHashCode();
			}

			return hash;
		}

		public ISyntaxNodeSelector GetSelector() {
			return new AllSelector(
				new AnnotationTypeSelector<CellSyntaxAnnotation>(),
				new ColumnsSelector(_columnKeys)
			);
		}

		public bool IsSubsetOf(IStaticCustomizationTarget target) {
			return target switch {
				AllCellsCustomizationTarget => true,
				ColumnsCustomizationTarget columnsTarget => this.IsSubsetOf(columnsTarget),
				_ => false,
			};
		}

		public sealed class Serializer : CompositeSerializer<ColumnsCustomizationTarget>
		{
			protected override void Configure() {
				this.SkipConstructor = true;

				// The private field is named by a literal string, so that string must match the
				// field's name.
				this.RegisterMember<ImmutableHashSet<StructureDimensionKey>>(0, "_columnKeys");
			}
		}
	}
}
