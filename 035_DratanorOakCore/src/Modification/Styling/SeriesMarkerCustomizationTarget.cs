/*
 * Targets the marker graphics of one series, picked by its SeriesKey, as a styling target that
 * compares, hashes and serializes by that key alone. GetSelector matches
 * PlotMarkerGraphicsAnnotation nodes that lie below the chosen series.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class SeriesMarkerCustomizationTarget : IStaticCustomizationTarget
{
	public SeriesMarkerCustomizationTarget(SeriesKey seriesKey)
	{
		SeriesKey = seriesKey;
	}

	public SeriesKey SeriesKey { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}
		if (other is SeriesMarkerCustomizationTarget target)
		{
			return SeriesKey.Equals(target.SeriesKey);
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
		// The fixed offset is added to the key's hash, so equal keys give equal hashes, which
		// keeps hashing in line with Equals.
		return -356088729 + global::System.Collections.Generic.EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey);
	}

	public ISyntaxNodeSelector GetSelector()
	{
		return new AllSelector(new DescendantsOfSelector(new SpesificSeriesSelector(SeriesKey)), new AnnotationTypeSelector<PlotMarkerGraphicsAnnotation>());
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		// Every single-series marker target lies within the all-series-marker target. It lies
		// within another single-series marker target only when both name the same series key.
		if (target is AllSeriesMarkerCustomizationTarget || (target is SeriesMarkerCustomizationTarget target2 && target2.SeriesKey == SeriesKey))
		{
			return true;
		}
		return false;
	}

	public sealed class Serializer : CompositeSerializer<SeriesMarkerCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<SeriesKey>(0u, "SeriesKey");
		}
	}
}
