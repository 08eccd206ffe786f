/*
 * Describes one type of series label inside plots of a chosen set of plot kinds, as a styling
 * target that can be compared, hashed, turned into a syntax-node selector and tested for
 * containment in wider targets. Instances are immutable. Equality and the subset test compare
 * LabelType exactly and PlotKinds by set contents, so two instances built separately from the same
 * kinds in any order are equal. GetSelector turns both values into one selector, and the nested
 * Serializer stores them under ids 0 and 1.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class SeriesLabelsWithPlotKindCustomizationTarget : IStaticCustomizationTarget
{
	/// <summary>
	/// Uses SeriesLabelType.Default as the label type. Through params the given kinds are collected
	/// into a set, so a repeated kind counts once.
	/// </summary>
	public static SeriesLabelsWithPlotKindCustomizationTarget Create(params ImmutableHashSet<PlotKind> plotKinds)
	{
		return new SeriesLabelsWithPlotKindCustomizationTarget(SeriesLabelType.Default, plotKinds);
	}

	public static SeriesLabelsWithPlotKindCustomizationTarget Create(SeriesLabelType labelType, params ImmutableHashSet<PlotKind> plotKinds)
	{
		return new SeriesLabelsWithPlotKindCustomizationTarget(labelType, plotKinds);
	}

	/// <summary>
	/// The default series labels of the plots of one family: the stacked bars (stacked, 100 %, Mekko
	/// and waterfall bars and columns), clustered bars and columns, lines, pies, Mekkos and dumbbells.
	/// </summary>
	public static SeriesLabelsWithPlotKindCustomizationTarget StackedBar => Create(
		PlotKind.Bar, PlotKind.StackedColumn, PlotKind.Stacked100Bar, PlotKind.Stacked100Column,
		PlotKind.Mekko, PlotKind.Mekko100, PlotKind.Waterfall, PlotKind.WaterfallFlex);

	/// <summary>
	/// Each of these static properties builds a new instance on every read, so callers must compare
	/// them with Equals and not by reference.
	/// </summary>
	public static SeriesLabelsWithPlotKindCustomizationTarget ClusteredBar => Create(PlotKind.ClusteredBar, PlotKind.ClusteredColumn);

	public static SeriesLabelsWithPlotKindCustomizationTarget Line => Create(PlotKind.LinePlot);

	public static SeriesLabelsWithPlotKindCustomizationTarget Pie => Create(PlotKind.Pie);

	public static SeriesLabelsWithPlotKindCustomizationTarget Mekko => Create(PlotKind.Mekko, PlotKind.Mekko100);

	public static SeriesLabelsWithPlotKindCustomizationTarget Dumbbell => Create(PlotKind.Dumbbell);

	public SeriesLabelsWithPlotKindCustomizationTarget(SeriesLabelType labelType, ImmutableHashSet<PlotKind> plotKinds)
	{
		LabelType = labelType;
		PlotKinds = plotKinds;
	}

	public SeriesLabelType LabelType { get; }

	public ImmutableHashSet<PlotKind> PlotKinds { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}
		if (other is SeriesLabelsWithPlotKindCustomizationTarget b)
		{
			// LabelType must match exactly before the kind sets are compared, and SetEquals
			// ignores order.
			if (LabelType == b.LabelType)
			{
				return PlotKinds.SetEquals(b.PlotKinds);
			}
			return false;
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj == this)
		{
			return true;
		}
		if (obj is IStaticCustomizationTarget other)
		{
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		var value = default(HashCode);
		value.Add(LabelType);
		value.AddRange(PlotKinds);
		return value.ToHashCode();
	}

	public ISyntaxNodeSelector GetSelector()
	{
		// A single kind gives a bare PlotKindSelector, so Pie yields PlotKindSelector(Pie). Two or
		// more kinds are wrapped in AnySelector, so Mekko yields one selector each for Mekko and
		// Mekko100.
		ISyntaxNodeSelector selector = (PlotKinds.Count == 1) ? new PlotKindSelector(PlotKinds.Single()) : AnySelector.Create(PlotKinds.Select((PlotKind x) => new PlotKindSelector(x)));
		return new AllSelector(new SeriesLabelTypeSelector(LabelType), new DescendantsOfSelector(selector));
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		// The two all-label targets contain every instance. Otherwise containment needs the same
		// label type and a kind set inside the other one's: Mekko {Mekko, Mekko100} is inside
		// StackedBar, which lists both kinds, but not inside Pie.
		return target switch
		{
			AllLabelsCustomizationTarget _ => true,
			AllSeriesLabelCustomizationTarget _ => true,
			SeriesLabelsWithPlotKindCustomizationTarget b => LabelType == b.LabelType && PlotKinds.IsSubsetOf(b.PlotKinds),
			_ => false,
		};
	}

	public sealed class Serializer : CompositeSerializer<SeriesLabelsWithPlotKindCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// The numeric ids identify the members in stored data, so they must not be renumbered:
			// PlotKinds is 0 and LabelType is 1.
			RegisterMember<ImmutableHashSet<PlotKind>>(0u, "PlotKinds");
			RegisterMember<SeriesLabelType>(1u, "LabelType");
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// During migration, member 1 gets SeriesLabelType.Default as its default value, the
			// same label type that the Create overload without a label type uses.
			message.SetMigrationDefaultValue(1u, SeriesLabelType.Default);
		}
	}
}
