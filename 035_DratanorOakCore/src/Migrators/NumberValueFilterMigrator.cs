/*
 * Rewrites stored filter collections, held either as immutable arrays or as functional lists, so
 * that NegativeValueFilter and PositiveValueFilter entries become the default negative or positive
 * NumberValueFilter. Each entry point reads the field only when it is explicitly set and leaves it
 * untouched when it holds no sign filter. Otherwise it writes back the mapped collection in its
 * original order.
 */
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.Migrators;

internal static class NumberValueFilterMigrator
{
	public static void MigrateImmutableArray(IMigrationMessage message, uint field)
	{
		if (!message.IsExplicitlySet(field))
		{
			return;
		}

		ImmutableArray<IFilter> filters = message.GetMemberValue<ImmutableArray<IFilter>>(field);

		// Skipping the write when nothing matches leaves the stored value as it was instead of
		// overwriting it with an equal copy.
		if (!filters.Any(IsObsoleteSignFilter))
		{
			return;
		}

		message.OverwriteValue(field, filters.Select(Migrate).ToImmutableArray());
	}

	public static void MigrateFunctionalList(
		IMigrationMessage message,
		uint field)
	{
		if (!message.IsExplicitlySet(field))
		{
			return;
		}

		FunctionalList<IFilter>? filters = message.GetMemberValue<FunctionalList<IFilter>?>(field);

		if (!filters!.Any(IsObsoleteSignFilter))
		{
			return;
		}

		message.OverwriteValue(field, filters.Select(Migrate).ToFunctionalList());
	}

	private static bool IsObsoleteSignFilter(IFilter filter)
	{
		return filter
			is NegativeValueFilter
			or PositiveValueFilter;
	}

	/// <summary>
	/// For example, [NegativeValueFilter(core c, source s), other] becomes [DefaultNegative
	/// carrying c and s, other], and filters of any other type pass through unchanged.
	/// </summary>
	private static IFilter Migrate(IFilter filter)
	{
		return filter switch
		{
			//
			// Value-mapped filters
			//
			// Deliberate magic: https://rider-support.jetbrains.com/hc/en-us/community/posts/11017227973522-Please-report-bug-RIDER-70704-in-issue-tracker
			// Discussion https://github.com/dotnet/roslyn/issues/17409 with the conclusion that we may use magic variables.
			NegativeValueFilter source => ReplaceWith(NumberValueFilter.DefaultNegative, source),

			// Deliberate magic: https://rider-support.jetbrains.com/hc/en-us/community/posts/11017227973522-Please-report-bug-RIDER-70704-in-issue-tracker
			// Discussion https://github.com/dotnet/roslyn/issues/17409 with the conclusion that we may use magic variables.
			PositiveValueFilter source => ReplaceWith(NumberValueFilter.DefaultPositive, source),

			//
			// Fallback
			//
			_ => filter
		};
	}

	/// <summary>
	/// Starts from the default replacement, then applies the source's filter core and afterwards
	/// its value source, so both carry over to the migrated filter.
	/// </summary>
	private static IFilter ReplaceWith(NumberValueFilter replacement, IValueMappedFilter source)
	{
		return ((IValueMappedFilter)replacement
			.WithFilterCore(source.FilterCore))
			.WithValueSource(source.ValueSource);
	}
}
