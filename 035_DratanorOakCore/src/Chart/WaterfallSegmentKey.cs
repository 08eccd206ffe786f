/*
 * Immutable key that pairs a category dimension key with a series key to identify one segment of a
 * waterfall plot. Equality, hashing and the == and != operators all compare both parts, and data
 * equality is the same comparison. The nested serializer writes the two parts as members 0 and 1.
 */
using System.Diagnostics;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly struct WaterfallSegmentKey : IEquatable<WaterfallSegmentKey>, IDataEquatable<WaterfallSegmentKey>
{
	public WaterfallSegmentKey(StructureDimensionKey categoryKey, SeriesKey seriesKey)
	{
		CategoryKey = categoryKey;
		SeriesKey = seriesKey;
	}

	public StructureDimensionKey CategoryKey { get; }

	public SeriesKey SeriesKey { get; }

	private string DebuggerDisplay => $"Category key = {CategoryKey}, Series key = {SeriesKey}";

	/// <summary>
	/// Compares the category first and returns false as soon as it differs; only when the
	/// categories match does the series key decide the result.
	/// </summary>
	public bool Equals(WaterfallSegmentKey other)
	{
		if (!CategoryKey.Equals(other.CategoryKey))
		{
			return false;
		}

		return SeriesKey.Equals(other.SeriesKey);
	}

	public override bool Equals(object? obj)
	{
		return obj is WaterfallSegmentKey key && Equals(key);
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(CategoryKey, SeriesKey);
	}

	public bool IsDataEqual(WaterfallSegmentKey other)
	{
		return Equals(other);
	}

	public static bool operator ==(WaterfallSegmentKey a, WaterfallSegmentKey b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(WaterfallSegmentKey a, WaterfallSegmentKey b)
	{
		return !a.Equals(b);
	}

	public sealed class Serializer : CompositeSerializer<WaterfallSegmentKey>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// Registers the two parts under the fixed indices 0 and 1, in the same order as the
			// constructor's parameters.
			RegisterMember<StructureDimensionKey>(0, "CategoryKey");
			RegisterMember<SeriesKey>(1, "SeriesKey");
		}
	}
}
