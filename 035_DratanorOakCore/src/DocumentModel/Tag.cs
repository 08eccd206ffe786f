namespace Dratanor.Oak.Core.DocumentModel;

using System;
using System.Collections.Generic;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Serialization.Composites;

/// <summary>
/// Represents an identification tag which can be used in activation conditions. 
/// </summary>
public sealed class Tag : IDataEquatable<Tag>, IEquatable<Tag>
{
	/// <summary>
	/// Each call gets a freshly generated unique key and empty include and exclude lists.
	/// </summary>
	public static Tag Create(string name)
	{
		return new Tag(TagKey.CreateUnique(), name, FunctionalList.Create(ReadOnlySpan<IFilter>.Empty), FunctionalList.Create(ReadOnlySpan<IFilter>.Empty));
	}

	public static Tag Create(TagKey tagKey, string name)
	{
		return new Tag(tagKey, name, FunctionalList.Create(ReadOnlySpan<IFilter>.Empty), FunctionalList.Create(ReadOnlySpan<IFilter>.Empty));
	}

	public Tag(TagKey tagKey, string name, FunctionalList<IFilter> includedFilters, FunctionalList<IFilter> excludedFilters)
	{
		this.TagKey = tagKey;
		// A null name is rejected; an empty name is accepted.
		this.Name = name ?? throw new ArgumentNullException(nameof(name));
		this.IncludedFilters = includedFilters;
		this.ExcludedFilters = excludedFilters;
	}

	public FunctionalList<IFilter> ExcludedFilters
	{
		get;
	}


	/// <summary>
	/// Gets a collection of filters to apply on included data.
	/// </summary>
	public FunctionalList<IFilter> IncludedFilters
	{
		get;
	}

	/// <summary>
	/// Gets the tag's name.
	/// </summary>
	public string Name
	{
		get;
	}

	public TagKey TagKey
	{
		get;
	}


	/// <summary>
	/// Gets a new instance with the [ExcludedFilters] property updated.
	/// </summary>
	public Tag AddToExclude(FunctionalList<IFilter> filters)
	{
		// Appends to the existing exclusions without checking for duplicates, so the same filter
		// can appear more than once.
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters,
			excludedFilters: ExcludedFilters.AddRange(filters));
	}

	/// <summary>
	/// Gets a new instance with the [ExcludedFilters] property updated.
	/// </summary>
	public Tag AddToExclude(params IEnumerable<IFilter> filters)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters,
			excludedFilters: ExcludedFilters.AddRange(filters));
	}

	/// <summary>
	/// Gets a new instance with the [IncludedFilters] property updated.
	/// </summary>
	public Tag AddToInclude(FunctionalList<IFilter> filters)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters.AddRange(filters),
			excludedFilters: ExcludedFilters);
	}

	/// <summary>
	/// Gets a new instance with the [IncludedFilters] property updated.
	/// </summary>
	public Tag AddToInclude(params IEnumerable<IFilter> filters)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters.AddRange(filters),
			excludedFilters: ExcludedFilters);
	}


	public bool Equals(Tag? other)
	{
		// With the == operator not overloaded this is a reference check, so it does not call back
		// into Equals.
		if (other == this)
		{
			return true;
		}

		if (other == null)
		{
			return false;
		}

		// Filters are compared in order by data, so the same filters in a different order make
		// tags unequal.
		return this.TagKey == other.TagKey
			&& Name == other.Name
			&& IncludedFilters.IsSequenceDataEqual(other.IncludedFilters)
			&& ExcludedFilters.IsSequenceDataEqual(other.ExcludedFilters);
	}

	public override bool Equals(object? obj)
	{
		if (ReferenceEquals(obj, this))
		{
			return true;
		}

		return obj is Tag other && this.Equals(other);
	}

	/// <summary>
	/// Only the key is hashed, which stays consistent with Equals because equal tags always share a
	/// key.
	/// </summary>
	public override int GetHashCode()
	{
		var builder = new HashCode();
		builder.Add(this.TagKey);

		return builder.ToHashCode();
	}

	public bool IsDataEqual(Tag other)
	{
		return this.Equals(other);
	}

	/// <summary>
	/// Removes every excluded filter whose key matches; if none matches, the copy has the same
	/// filters as before.
	/// </summary>
	public Tag RemoveFromExclude(FilterKey filterKey)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters,
			excludedFilters: ExcludedFilters.RemoveAll(x => x.FilterCore.Key == filterKey));
	}

	public Tag RemoveFromExclude(FunctionalList<IFilter> filters)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters,
			excludedFilters: ExcludedFilters.RemoveRange(filters));
	}

	public Tag RemoveFromExclude(params IEnumerable<IFilter> filters)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters,
			excludedFilters: ExcludedFilters.RemoveRange(filters));
	}

	/// <summary>
	/// Removes every included filter with this key, including duplicates, and leaves the excluded
	/// list untouched.
	/// </summary>
	public Tag RemoveFromInclude(FilterKey filterKey)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters.RemoveAll(x => x.FilterCore.Key == filterKey),
			excludedFilters: ExcludedFilters);
	}

	public Tag RemoveFromInclude(FunctionalList<IFilter> filters)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters.RemoveRange(filters),
			excludedFilters: ExcludedFilters);
	}

	public Tag RemoveFromInclude(params IEnumerable<IFilter> filters)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters.RemoveRange(filters),
			excludedFilters: ExcludedFilters);
	}

	/// <summary>
	/// Gets a new instance with the [ExcludedFilters] property updated.
	/// </summary>
	public Tag WithExcludedFilters(FunctionalList<IFilter> update)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: IncludedFilters,
			excludedFilters: update);
	}

	/// <summary>
	/// Gets a new instance with the [IncludedFilters] property updated.
	/// </summary>
	public Tag WithIncludedFilters(FunctionalList<IFilter> update)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: Name,
			includedFilters: update,
			excludedFilters: ExcludedFilters);
	}

	/// <summary>
	/// Gets a new instance with the [TagKey] property updated.
	/// </summary>
	public Tag WithKey(TagKey update)
	{
		return new Tag(
			tagKey: update,
			name: Name,
			includedFilters: IncludedFilters,
			excludedFilters: ExcludedFilters);
	}

	/// <summary>
	/// Gets a new instance with the [Name] property updated.
	/// </summary>
	public Tag WithName(string update)
	{
		return new Tag(
			tagKey: this.TagKey,
			name: update,
			includedFilters: IncludedFilters,
			excludedFilters: ExcludedFilters);
	}

	public sealed class Serializer : CompositeSerializer<Tag>
	{
		protected override void Configure()
		{
			this.SkipConstructor = true;
			this.RegisterMember<TagKey>(0, nameof(TagKey));
			this.RegisterMember<string>(1u, nameof(Name));
			// type changed from ImmutableArray<IFilter> to FunctionalList<IFilter>
			this.RegisterMigration<System.Collections.Immutable.ImmutableArray<IFilter>>(2u);
			// type changed from ImmutableArray<IFilter> to FunctionalList<IFilter>
			this.RegisterMigration<System.Collections.Immutable.ImmutableArray<IFilter>>(3u);
			this.RegisterMember<FunctionalList<IFilter>>(4, nameof(IncludedFilters));
			this.RegisterMember<FunctionalList<IFilter>>(5, nameof(ExcludedFilters));
		}

		/// <summary>
		/// Copies the retired array-typed filter members into their list-typed replacements first,
		/// then upgrades number filters in the resulting lists; reversing the order would leave
		/// filters from old files unconverted.
		/// </summary>
		protected override void Migrate(IMigrationMessage message)
		{
			FunctionalListMigrator.FromImmutableArray<IFilter>(message, 2u, 4u);
			FunctionalListMigrator.FromImmutableArray<IFilter>(message, 3u, 5u);

			NumberValueFilterMigrator.MigrateFunctionalList(message, 4u); // IncludedFilters
			NumberValueFilterMigrator.MigrateFunctionalList(message, 5u); // ExcludedFilters
		}
	}
}
