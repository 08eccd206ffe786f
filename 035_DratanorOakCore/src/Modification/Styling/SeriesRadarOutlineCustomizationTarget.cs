/*
 * Targets the series graphics of one series, picked by its SeriesKey, and compares, hashes and
 * serializes by that key alone. GetSelector matches PlotSeriesGraphicsAnnotation nodes below the
 * chosen series and keeps the built selector for later calls.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class SeriesRadarOutlineCustomizationTarget : IStaticCustomizationTarget
{
	/// <summary>
	/// Built on the first GetSelector call and reused after that. SeriesKey is get-only and set in
	/// the constructor, so the cached selector stays valid.
	/// </summary>
	private AllSelector _selector;

	public SeriesRadarOutlineCustomizationTarget(SeriesKey seriesKey)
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
		if (other is SeriesRadarOutlineCustomizationTarget target)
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
		return -1188396420 + global::System.Collections.Generic.EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey);
	}

	public ISyntaxNodeSelector GetSelector()
	{
		return _selector ?? (_selector = new AllSelector(new DescendantsOfSelector(new SpesificSeriesSelector(SeriesKey)), new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>()));
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		if (target is AllSeriesRadarOutlineCustomizationTarget)
		{
			return true;
		}
		// Besides the all-radar-outline target, another instance contains this one only when both
		// name the same series key.
		if (target is SeriesRadarOutlineCustomizationTarget target2 && target2.SeriesKey == SeriesKey)
		{
			return true;
		}
		return false;
	}

	public sealed class Serializer : CompositeSerializer<SeriesRadarOutlineCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<SeriesKey>(0u, "SeriesKey");
		}
	}
}
