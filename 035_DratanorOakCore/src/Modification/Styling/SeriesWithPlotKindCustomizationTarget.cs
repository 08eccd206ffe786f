/*
 * Targets the series annotations, meaning any node carrying IPlotSeriesAnnotation, inside plots of
 * a chosen set of plot kinds. Instances are immutable and compare by set contents, so reading
 * Mekko twice gives two distinct but equal objects. GetSelector builds a new selector on each
 * call. IsSubsetOf places a target inside the all-series target or inside another instance whose
 * kinds include all of its own, and the nested Serializer stores the kinds under id 0.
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

public sealed class SeriesWithPlotKindCustomizationTarget : IStaticCustomizationTarget
{
	/// <summary>
	/// Through params the given kinds become a set, and repeated kinds collapse to one entry.
	/// </summary>
	public static SeriesWithPlotKindCustomizationTarget Create(params ImmutableHashSet<PlotKind> plotKinds)
	{
		return new SeriesWithPlotKindCustomizationTarget(plotKinds);
	}

	/// <summary>
	/// The series of Mekko plots.
	/// </summary>
	public static SeriesWithPlotKindCustomizationTarget Mekko => Create(PlotKind.Mekko, PlotKind.Mekko100);

	public SeriesWithPlotKindCustomizationTarget(ImmutableHashSet<PlotKind> plotKinds)
	{
		PlotKinds = plotKinds;
	}

	public ImmutableHashSet<PlotKind> PlotKinds { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}
		if (other is SeriesWithPlotKindCustomizationTarget b)
		{
			return PlotKinds.SetEquals(b.PlotKinds);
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
		// The fixed seed is mixed in first, then each plot kind in the set.
		value.Add(-1260378355);
		value.AddRange(PlotKinds);
		return value.ToHashCode();
	}

	public ISyntaxNodeSelector GetSelector()
	{
		// For Mekko this yields an AnySelector over Mekko and Mekko100, while a one-kind set gives
		// just a PlotKindSelector.
		ISyntaxNodeSelector selector = (PlotKinds.Count == 1) ? new PlotKindSelector(PlotKinds.Single()) : AnySelector.Create(PlotKinds.Select((PlotKind x) => new PlotKindSelector(x)));
		return new AllSelector(new AnnotationTypeSelector<IPlotSeriesAnnotation>(), new DescendantsOfSelector(selector));
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		if (target is AllSeriesCustomizationTarget)
		{
			return true;
		}
		if (target is SeriesWithPlotKindCustomizationTarget target2)
		{
			// For example, Mekko {Mekko, Mekko100} is inside a target for {Mekko, Mekko100, Pie},
			// but not the other way round.
			return PlotKinds.IsSubsetOf(target2.PlotKinds);
		}
		return false;
	}

	public sealed class Serializer : CompositeSerializer<SeriesWithPlotKindCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<ImmutableHashSet<PlotKind>>(0u, "PlotKinds");
		}
	}
}
