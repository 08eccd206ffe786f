/*
 * Defines an immutable, versioned CAGR indicator drawn between two stacked category columns rather
 * than between series. Apply adds an annotation node under the plot and then label nodes, and the
 * version decides whether the label colour follows the line colour. New instances get
 * CurrentVersion. Data read without a stored version gets 0 through the serializer's migration, so
 * older charts keep their version-0 label behaviour. Inverting or changing a member copies the
 * version unchanged.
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
	/// Stacked CAGR indicator between the from-category and the to-category columns.
	/// <see cref="FromSeries"/> / <see cref="ToSeries"/> are always <c>null</c>.
	/// </summary>
	public sealed class StackedCagrModifierAuxiliary
		: ICagrModifierAuxiliary,
		  IStackedModifierAuxiliary,
		  IInvertibleAuxiliary
	{
		/// <summary>
		/// New instances get this version. Only version 0 changes behaviour in Apply, where it
		/// binds the label colour to the line colour.
		/// </summary>
		public const int CurrentVersion = 1;

		public static StackedCagrModifierAuxiliary Create(ModifierAuxiliaryKey key, StructureDimensionKey fromCategory, StructureDimensionKey toCategory)
		{
			return new StackedCagrModifierAuxiliary(key, fromCategory, toCategory, CurrentVersion);
		}

		/// <summary>
		/// This overload lets the caller set the version explicitly, for example to rebuild an
		/// instance at version 0.
		/// </summary>
		public static StackedCagrModifierAuxiliary Create(ModifierAuxiliaryKey key, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, int version)
		{
			return new StackedCagrModifierAuxiliary(key, fromCategory, toCategory, version);
		}

		public StackedCagrModifierAuxiliary(ModifierAuxiliaryKey key, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, int version)
		{
			Key = key;
			FromCategory = fromCategory;
			ToCategory = toCategory;
			Version = version;
		}

		public AuxiliaryType AuxiliaryType => AuxiliaryType.StackedCagr;

		public string Description => "CAGR";

		public StructureDimensionKey FromCategory { get; }
		/// <summary>
		/// The series ends are fixed at null because this indicator is anchored to categories only.
		/// </summary>
		public SeriesKey? FromSeries => null;
		public ModifierAuxiliaryKey Key { get; }
		public StructureDimensionKey ToCategory { get; }
		public SeriesKey? ToSeries => null;
		public int Version { get; }

		private bool IsVersion(int version) => Version == version;

		public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
		{
			var node = new SyntaxNode(new StackedCagrAuxiliaryAnnotation(owner, Key, FromCategory, ToCategory, plotAnnotation.ChartDirection));
			package = package.InjectNode(node, plotNodeSelector, InjectionMode.Append);

			package = PlotDefinitionResources.InjectAuxiliaryLabelNodes(package, owner, plotStyle, Key, bindLabelColorToLineColor: IsVersion(0));
			return package;
		}

		/// <summary>
		/// Swaps the from- and to-categories.
		/// </summary>
		public IInvertibleAuxiliary Invert() => new StackedCagrModifierAuxiliary(Key, ToCategory, FromCategory, Version);

		/// <summary>
		/// Version takes part in the comparison, so a version-0 and a version-1 indicator over the
		/// same categories are not data-equal.
		/// </summary>
		public bool IsDataEqual(IModifierAuxiliary? other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return other is StackedCagrModifierAuxiliary o
				&& Key == o.Key
				&& FromCategory == o.FromCategory
				&& ToCategory == o.ToCategory
				&& Version == o.Version;
		}

		public StackedCagrModifierAuxiliary WithFromCategory(StructureDimensionKey fromCategory) => new(Key, fromCategory, ToCategory, Version);

		public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key) => new StackedCagrModifierAuxiliary(key, FromCategory, ToCategory, Version);

		public StackedCagrModifierAuxiliary WithToCategory(StructureDimensionKey toCategory) => new(Key, FromCategory, toCategory, Version);

		[UsedImplicitly]
		public sealed class Serializer : CompositeSerializer<StackedCagrModifierAuxiliary>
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
				// When stored data has no member 3, Version falls back to default(int), which is
				// 0. That older data then takes the bound-label-colour branch in Apply.
				message.SetMigrationDefaultValue(3, default(int));
			}
		}
	}
}
