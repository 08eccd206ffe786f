using System.Diagnostics;

using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.Serialization.Composites;

using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// Defines a structure dimension.
/// </summary>
/// <param name="structureKey">
/// The structure key.
/// </param>
/// <param name="dataKey">
/// The data key.
/// </param>
/// <param name="size">
/// The default size.
/// </param>
/// <param name="customName">
/// The custom display name.
/// </param>
[DebuggerDisplay(@"{DebuggerDisplay, nq}")]
public sealed class StructureDimensionDefinition(
	StructureDimensionKey structureKey,
	DataDimensionKey dataKey,
	GridLength size,
	string? customName,
	DimensionType dimensionType,
	bool? isVisible) : IDataEquatable<StructureDimensionDefinition>, ITabularDataDimension
{
	/// <summary>
	/// Initializes a new instance of the <see cref="StructureDimensionDefinition" /> class.
	/// </summary>
	/// <param name="structureKey">
	/// The structure key.
	/// </param>
	/// <param name="dataKey">
	/// The data key.
	/// </param>
	/// <param name="size">
	/// The default size.
	/// </param>
	public StructureDimensionDefinition(
		StructureDimensionKey structureKey,
		DataDimensionKey dataKey,
		GridLength size)
		: this(structureKey, dataKey, size, null, DimensionType.Content, null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="StructureDimensionDefinition" /> class.
	/// </summary>
	/// <param name="structureKey">
	/// The structure key.
	/// </param>
	/// <param name="dataKey">
	/// The data key.
	/// </param>
	/// <param name="size">
	/// The default size.
	/// </param>
	/// <param name="dimensionType">
	/// The dimension type.
	/// </param>
	public StructureDimensionDefinition(
		StructureDimensionKey structureKey,
		DataDimensionKey dataKey,
		GridLength size,
		DimensionType dimensionType)
		: this(structureKey, dataKey, size, null, dimensionType, null)
	{
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="StructureDimensionDefinition" />
	/// class.
	/// </summary>
	/// <param name="structureKey">
	/// The structure key.
	/// </param>
	/// <param name="dataKey">
	/// The data key.
	/// </param>
	/// <param name="size">
	/// The default size.
	/// </param>
	/// <param name="customName">
	/// The custom display name.
	/// </param>
	public StructureDimensionDefinition(
		StructureDimensionKey structureKey,
		DataDimensionKey dataKey,
		GridLength size,
		string? customName)
		: this(structureKey, dataKey, size, customName, DimensionType.Content, null)
	{
	}

	/// <summary>
	/// Serialized member indices are the stored format: existing slots must keep their index and
	/// type, and new members need fresh indices, or saved data will read into the wrong member.
	/// </summary>
	[Serializer<StructureDimensionDefinition, Serializer>]
	public sealed class Serializer : CompositeSerializer<StructureDimensionDefinition>
	{
		protected override void Configure()
		{
			// The constructor is skipped, so no constructor defaults apply on load; unset members
			// keep whatever the serializer supplies unless Migrate sets them.
			SkipConstructor = true;
			RegisterMember<StructureDimensionKey>(0, nameof(StructureKey));
			RegisterMember<DataDimensionKey>(1, nameof(DataKey));
			RegisterMember<GridLength>(2, nameof(Size));
			// Legacy property: Old CustomName member
			RegisterMigration<Maybe<string>>(3);
			RegisterMember<DimensionType>(4, nameof(DimensionType));
			// Legacy property: Old Visibility member
			RegisterMigration<DimensionVisibility>(5);
			RegisterMember<string?>(6, nameof(CustomName));
			RegisterMember<bool?>(7, nameof(IsVisible));
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// Data saved before slots 4 and 5 existed reads as a Content dimension that is
			// visible.
			message.SetMigrationDefaultValue(4, DimensionType.Content);
			message.SetMigrationDefaultValue(5, DimensionVisibility.Visible);
			// The old name is copied only when the new slot is absent, so data that has both keeps
			// the newer value in slot 6.
			if (message.IsExplicitlySet(3) && !message.IsExplicitlySet(6))
			{
				// An empty Maybe becomes null, which means no custom name.
				var oldCustomName = message.GetMemberValue<Maybe<string>>(3).GetValueOrDefault();
				message.OverwriteValue(6, oldCustomName);
			}
			if (message.IsExplicitlySet(5) && !message.IsExplicitlySet(7))
			{
				var visibility = message.GetMemberValue<DimensionVisibility>(5);
				// Only Visible maps to true; every other old visibility value becomes false rather
				// than null.
				message.OverwriteValue(7, visibility == DimensionVisibility.Visible);
			}
		}
	}

	[UsedImplicitly]
	private string DebuggerDisplay => $"{(CustomName == null ? "<no-name>" : CustomName)}, Structure = [{StructureKey.Id}], Data = [{DataKey.Id}]";

	/// <summary>
	/// Gets custom name.
	/// </summary>
	public string? CustomName { get; } = customName;

	/// <summary>
	/// Gets data key.
	/// </summary>
	public DataDimensionKey DataKey { get; } = dataKey;

	public DimensionType DimensionType { get; } = dimensionType;

	public bool? IsVisible { get; } = isVisible;

	/// <summary>
	/// Gets size.
	/// </summary>
	public GridLength Size { get; } = size;

	/// <summary>
	/// Gets structure key.
	/// </summary>
	public StructureDimensionKey StructureKey { get; } = structureKey;

	public DataDimensionKey TabularKey => DataKey;
	/// <summary>
	/// A null visibility means no explicit choice and counts as visible, but IsDataEqual still
	/// treats null and true as different.
	/// </summary>
	bool ITabularDataDimension.IsVisible => IsVisible ?? true;

	public bool IsDataEqual(StructureDimensionDefinition? other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}

		if (other == null)
		{
			return false;
		}

		// Every stored member takes part, so two definitions that differ only by name or
		// visibility are not data-equal.
		if (other.StructureKey == StructureKey &&
			other.DataKey == DataKey &&
			other.Size.Equals(Size) &&
			EqualityComparer<string?>.Default.Equals(other.CustomName, CustomName) &&
			other.DimensionType == DimensionType &&
			other.IsVisible == IsVisible)
		{
			return true;
		}

		return false;
	}

	public bool IsDataEqual(ITabularDataDimension? other)
	{
		// Other ITabularDataDimension types are never data-equal to this one, even when their keys
		// match.
		return other is StructureDimensionDefinition typedOther && IsDataEqual(typedOther);
	}

	/// <summary>
	/// Definitions are immutable; each With method returns a copy with one member replaced and the
	/// rest carried over.
	/// </summary>
	public StructureDimensionDefinition WithCustomName(string? name)
	{
		return new StructureDimensionDefinition(StructureKey, DataKey, Size, name, DimensionType, IsVisible);
	}

	public StructureDimensionDefinition WithDataKey(DataDimensionKey key)
	{
		return new StructureDimensionDefinition(StructureKey, key, Size, CustomName, DimensionType, IsVisible);
	}

	public StructureDimensionDefinition WithDimensionType(DimensionType dimensionType)
	{
		return new StructureDimensionDefinition(StructureKey, DataKey, Size, CustomName, dimensionType, IsVisible);
	}

	public StructureDimensionDefinition WithSize(GridLength size)
	{
		return new StructureDimensionDefinition(StructureKey, DataKey, size, CustomName, DimensionType, IsVisible);
	}

	public StructureDimensionDefinition WithStructureKey(StructureDimensionKey key)
	{
		return new StructureDimensionDefinition(key, DataKey, Size, CustomName, DimensionType, IsVisible);
	}

	public StructureDimensionDefinition WithVisibility(bool? isVisible)
	{
		return new StructureDimensionDefinition(StructureKey, DataKey, Size, CustomName, DimensionType, isVisible);
	}
}
