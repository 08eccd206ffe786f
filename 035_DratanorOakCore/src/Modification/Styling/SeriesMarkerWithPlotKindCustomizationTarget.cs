/*
 * Targets the marker graphics of every series inside plots of a chosen set of plot kinds. Equality
 * and the subset test depend only on the contents of PlotKinds, so sets holding the same kinds
 * compare equal however they were built. GetSelector picks PlotMarkerGraphicsAnnotation nodes
 * below any plot of those kinds. IsSubsetOf places a target inside the all-series-marker target or
 * inside another instance whose kinds include all of its own.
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

public sealed class SeriesMarkerWithPlotKindCustomizationTarget : IStaticCustomizationTarget
{
	public SeriesMarkerWithPlotKindCustomizationTarget(ImmutableHashSet<PlotKind> plotKinds)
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
		if (other is SeriesMarkerWithPlotKindCustomizationTarget target)
		{
			return PlotKinds.SetEquals(target.PlotKinds);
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
		value.AddRange(PlotKinds);
		return value.ToHashCode();
	}

	public ISyntaxNodeSelector GetSelector()
	{
		// One kind yields a lone PlotKindSelector. More than one kind is wrapped by AnySelector,
		// so a marker below a plot of any listed kind matches.
		ISyntaxNodeSelector selector = (PlotKinds.Count == 1) ? new PlotKindSelector(PlotKinds.Single()) : AnySelector.Create(PlotKinds.Select((PlotKind x) => new PlotKindSelector(x)));
		return new AllSelector(new AnnotationTypeSelector<PlotMarkerGraphicsAnnotation>(), new DescendantsOfSelector(selector));
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		if (target is AllSeriesMarkerCustomizationTarget)
		{
			return true;
		}
		if (target is SeriesMarkerWithPlotKindCustomizationTarget target2)
		{
			// For example, {LinePlot} is inside {LinePlot, Pie}, but {LinePlot, Pie} is not inside
			// {LinePlot}.
			return PlotKinds.IsSubsetOf(target2.PlotKinds);
		}
		return false;
	}

	public sealed class Serializer : CompositeSerializer<SeriesMarkerWithPlotKindCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<ImmutableHashSet<PlotKind>>(0u, "PlotKinds");
		}
	}
}
