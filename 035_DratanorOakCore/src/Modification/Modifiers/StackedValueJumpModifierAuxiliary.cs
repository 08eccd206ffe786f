/*
 * Defines an immutable, versioned value jump indicator between two stacked category columns. Apply
 * appends an annotation node carrying the chart direction and then the label nodes, and the
 * version decides whether the label colour is bound to the line colour. Equality covers the key,
 * both categories and the version. Invert and the With methods copy every other member, including
 * the version, into a new instance. The serializer stores all four members, and its migration
 * gives data without a stored version the value 0.
 */
using JetBrains.Annotations;
using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
	/// <summary>
	/// Stacked value jump indicator between the from-category and the to-category columns.
	/// </summary>
	public sealed class StackedValueJumpModifierAuxiliary
		: IStackedModifierAuxiliary,
		  IInvertibleAuxiliary,
		  IEquatable<StackedValueJumpModifierAuxiliary>
	{
		/// <summary>
		/// Create stamps new instances with this value. In Apply, only version 0 binds the label
		/// colour to the line colour, so a new instance keeps the two independent.
		/// </summary>
		public const int CurrentVersion = 1;

		public static StackedValueJumpModifierAuxiliary Create(ModifierAuxiliaryKey key, StructureDimensionKey fromCategory, StructureDimensionKey toCategory)
		{
			return new StackedValueJumpModifierAuxiliary(key, fromCategory, toCategory, CurrentVersion);
		}

		public StackedValueJumpModifierAuxiliary(ModifierAuxiliaryKey key, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, int version)
		{
			Key = key;
			FromCategory = fromCategory;
			ToCategory = toCategory;
			Version = version;
		}

		public AuxiliaryType AuxiliaryType => AuxiliaryType.StackedValueJump;

		public string Description => "Value jump";

		public StructureDimensionKey FromCategory { get; }

		public ModifierAuxiliaryKey Key { get; }

		public StructureDimensionKey ToCategory { get; }

		public int Version { get; }

		/// <summary>
		/// This exact-match check is used only by Apply to pick the version-0 label behaviour.
		/// </summary>
		private bool IsVersion(int version) => Version == version;

		public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
		{
			var node = new SyntaxNode(new StackedValueJumpAuxiliaryAnnotation(owner, Key, FromCategory, ToCategory, plotAnnotation.ChartDirection));
			package = package.InjectNode(node, plotNodeSelector, InjectionMode.Append);

			package = PlotDefinitionResources.InjectAuxiliaryLabelNodes(package, owner, plotStyle, Key, bindLabelColorToLineColor: IsVersion(0));
			return package;
		}

		/// <summary>
		/// Every member is compared, Version included, so two indicators that differ only in
		/// version are not equal.
		/// </summary>
		public bool Equals(StackedValueJumpModifierAuxiliary? other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return other is not null
				&& Key == other.Key
				&& FromCategory == other.FromCategory
				&& ToCategory == other.ToCategory
				&& Version == other.Version;
		}

		public override bool Equals(object? obj) => obj is StackedValueJumpModifierAuxiliary other && Equals(other);

		/// <summary>
		/// Version is left out of the hash. Equal instances still hash alike, and instances that
		/// differ only by version share a hash.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(Key, FromCategory, ToCategory);

		/// <summary>
		/// Swaps <see cref="FromCategory"/> and <see cref="ToCategory"/>.
		/// </summary>
		public IInvertibleAuxiliary Invert() => new StackedValueJumpModifierAuxiliary(Key, ToCategory, FromCategory, Version);

		public bool IsDataEqual(IModifierAuxiliary? other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// This defers to the typed Equals, so data equality and ordinary equality agree for
			// this type.
			return other is StackedValueJumpModifierAuxiliary o && Equals(o);
		}

		public StackedValueJumpModifierAuxiliary WithFromCategory(StructureDimensionKey fromCategory) => new(Key, fromCategory, ToCategory, Version);

		/// <summary>
		/// WithKey returns the interface type, while the other With methods return the concrete
		/// type.
		/// </summary>
		public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key) => new StackedValueJumpModifierAuxiliary(key, FromCategory, ToCategory, Version);

		public StackedValueJumpModifierAuxiliary WithToCategory(StructureDimensionKey toCategory) => new(Key, FromCategory, toCategory, Version);

		[UsedImplicitly]
		public sealed class Serializer : CompositeSerializer<StackedValueJumpModifierAuxiliary>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<ModifierAuxiliaryKey>(0, nameof(Key));
				RegisterMember<StructureDimensionKey>(1, nameof(FromCategory));
				RegisterMember<StructureDimensionKey>(2, nameof(ToCategory));
				RegisterMember<int>(3, nameof(Version));
			}

			protected override void Migrate(IMigrationMessage message)
			{
				// If stored data has no version entry, index 3 gets default(int), which is 0. That
				// data then renders with the label colour bound to the line colour.
				message.SetMigrationDefaultValue(3, default(int));
			}
		}
	}
}
