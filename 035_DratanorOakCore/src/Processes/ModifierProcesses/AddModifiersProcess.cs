using System.Collections.Immutable;

using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

/// <summary>
/// Copies the modifiers from the resource data onto the target page object, cloning them with fresh
/// keys and redirecting their tag and structure dimension references to the target's own tags and
/// structure.
/// </summary>
public sealed class AddModifiersProcess(ModifierResourceData modifierResourceData, IUniqueCloner<Tag> tagCloner, IUniqueCloner<ModifierCollection> modifierCollectionCloner)
	: IProcess<IModifiablePageObjectResult, IModifiablePageObject>
{
	private readonly IUniqueCloner<ModifierCollection> _modifierCollectionCloner = modifierCollectionCloner;

	private readonly ModifierResourceData _modifierResourceData = modifierResourceData;

	private readonly IUniqueCloner<Tag> _tagCloner = tagCloner;

	// for every structure dimension of the target page object in our basic structure
	// a KeyMap from structure keys in the plot to their index
	// so we can map them here to the target dimension structure
	// with keys of our own
	private static KeyMap GenerateStructureDimensionKeyMap(ImmutableDictionary<int, StructureDimensionKey> columnIndices, ImmutableDictionary<int, StructureDimensionKey> rowIndices, IModifiablePageObjectResult targetPageObject)
	{
		// Only tables have a structure to map onto; for any other page object the structure map
		// stays empty and only tag keys get remapped.
		if (targetPageObject is not TableObjectResult result)
		{
			return KeyMap.Empty;
		}

		Structure.Snapshot structureSnapshot = result.Structure;

		KeyMap.Builder builder = KeyMap.CreateBuilder();

		foreach (Processes.StructureProcesses.StructureDimensionResult column in structureSnapshot.AllColumns)
		{
			// Indices with no entry in the incoming map are skipped, so a target with more columns
			// than the source simply leaves those unmapped.
			if (columnIndices.TryGetValue(column.Index, out StructureDimensionKey key))
			{
				builder.Add(key, column.StructureKey);
			}
		}

		foreach (Processes.StructureProcesses.StructureDimensionResult row in structureSnapshot.AllRows)
		{
			if (rowIndices.TryGetValue(row.Index, out StructureDimensionKey key))
			{
				builder.Add(key, row.StructureKey);
			}
		}

		return builder.Create();
	}

	// applies the dimension semantic types if we have any
	private IModifiablePageObject GetUpdatedStructure(IModifiablePageObject modifiablePageObject, IModifiablePageObjectResult modifiablePageObjectResult, ImmutableDictionary<int, DimensionType> columnDimensionTypes, ImmutableDictionary<int, DimensionType> rowDimensionTypes)
	{
		if (modifiablePageObjectResult is not TableObjectResult tableObjectResult)
		{
			return modifiablePageObject;
		}

		if (modifiablePageObject is not TableObject tableObject)
		{
			return modifiablePageObject;
		}

		Structure structure = GetUpdatedStructure(tableObjectResult.Structure, columnDimensionTypes, rowDimensionTypes);

		return tableObject.WithStructure(structure);
	}

	// gets a new structure with the dimension types set (so colors are applied in particular)
	private Structure GetUpdatedStructure(Structure.Snapshot structureSnapshot, ImmutableDictionary<int, DimensionType> columnDimensionTypes, ImmutableDictionary<int, DimensionType> rowDimensionTypes)
	{
		Structure newStructure = structureSnapshot.EnsureNonContentColumnDimensionTypesExistByIndex(columnDimensionTypes);
		// Rows are updated on the already column-updated structure so both changes end up in the
		// one rebuilt Structure, keeping the column version.
		DimensionStructure rows = newStructure.RowStructure.EnsureNonContentDimensionTypesExistByIndex(rowDimensionTypes);
		return new Structure(newStructure.ColumnStructure, rows, newStructure.Version);
	}

	// clears out any dimension types not present in modifiers to keep
	private ImmutableDictionary<int, DimensionType> RemoveNonModifierDimensionTypes(ImmutableDictionary<int, DimensionType> dimensions, ImmutableHashSet<DimensionType> dimensionTypesToKeep)
	{
		// Removing while iterating is fine here because each Remove returns a new dictionary and
		// the loop keeps enumerating the original one.
		foreach (KeyValuePair<int, DimensionType> dimension in dimensions)
		{
			if (!dimensionTypesToKeep.Contains(dimension.Value))
			{
				dimensions = dimensions.Remove(dimension.Key);
			}
		}

		return dimensions;
	}

	public IModifiablePageObject Resolve(IModifiablePageObjectResult modifiablePageObjectResult)
	{
		// this is the PageObject that we're adding from
		IModifiablePageObject modifiablePageObject = modifiablePageObjectResult.ModifiablePageObject;

		ModifierCollection modifierCollection = new ModifierCollection(_modifierResourceData.Modifiers);

		// Only tags that some modifier filters on are carried over; other source tags are ignored
		// entirely.
		HashSet<TagKey> tagKeysToKeep = modifierCollection
			.Flatten()
			.SelectMany(x => x.ModifierCore.Include.Concat(x.ModifierCore.Exclude)) // this should not include legacy
			.OfType<TagFilter>()
			.Select(x => x.TagKey)
			.ToHashSet();

		// Destination tags are matched by name, not key, so a same-named tag already on the target
		// is reused instead of duplicated.
		var tagMatches = _modifierResourceData.SourceTags.Tags
			.Where(x => tagKeysToKeep.Contains(x.TagKey))
			.Select(x => new
			{
				SourceTag = x,
				DestinationTag = modifiablePageObject.TagCollection.Tags.FirstOrDefault(y => y.Name == x.Name)
			}); // null means not existing

		// with dimension indices and keys to our generated structure so they can be mapped here
		KeyMap structureDimensionKeyMap = GenerateStructureDimensionKeyMap(_modifierResourceData.ColumnIndices, _modifierResourceData.RowIndices, modifiablePageObjectResult);

		// The structure map goes in first so a single map can redirect both dimension keys and tag
		// keys during the modifier clone.
		KeyMap.Builder tagMatchesKeyMapBuilder = new KeyMap.Builder();

		// going with the map for structure keys sent as input
		tagMatchesKeyMapBuilder.Add(structureDimensionKeyMap);

		foreach (var tagMatch in tagMatches)
		{
			// creating the key map for the source tags so
			// they can be cloned properly in relation to our cloned modifiers below
			KeyMap sourceTagKeyMap = _tagCloner.GenerateKeyMap(tagMatch.SourceTag);

			// merging it with the incoming structure key map
			sourceTagKeyMap = sourceTagKeyMap.Merge(structureDimensionKeyMap);

			// the cloned tag it would be if not existing currently in the destination PageObject
			Tag clonedTag = _tagCloner.CloneWithKeyMap(tagMatch.SourceTag, sourceTagKeyMap);

			// and adding to the target in that case
			// if not existing, use the new one
			Tag tag = tagMatch.DestinationTag ?? clonedTag;

			// but not adding if it exists currently
			if (tagMatch.DestinationTag == null)
			{
				// Reassigning each time matters: a later match is checked against the original
				// collection captured in tagMatches, not this updated one.
				modifiablePageObject = modifiablePageObject.WithTagCollection(modifiablePageObject.TagCollection.AddTag(tag));
			}

			// mapping from the source tag (in the plot) to the resulting
			// tag to add (as part of cloning below)
			tagMatchesKeyMapBuilder.Add(tagMatch.SourceTag.TagKey, tag.TagKey);
		}

		// this is the resulting keymap of all the matches we have made for tags
		// it now maps between the source tags in the plot and tags in our destination PageObject
		KeyMap tagMatchesKeyMap = tagMatchesKeyMapBuilder.Create();

		// get a keymap for the modifiers
		KeyMap modifierKeyMap = _modifierCollectionCloner.GenerateKeyMap(modifierCollection);

		// merge them together to redirect references to the source tags
		// to our matched tags
		modifierKeyMap = modifierKeyMap.Merge(tagMatchesKeyMap).Merge(structureDimensionKeyMap);

		// clone the modifier collection with the new key map
		modifierCollection = _modifierCollectionCloner.CloneWithKeyMap(modifierCollection, modifierKeyMap);

		// and add to the PageObject we already have
		modifiablePageObject = modifiablePageObject.WithModifiers(modifiablePageObject.Modifiers.AddRange(modifierCollection.GetFirstLevel()));

		// check if we have any semantic dimension types to set
		if (_modifierResourceData.ColumnDimensionTypes.IsEmpty && _modifierResourceData.RowDimensionTypes.IsEmpty)
		{
			// Without dimension types to apply the structure is left untouched, which skips the
			// rebuild for non-table or untyped sources.
			return modifiablePageObject;
		}

		// find column and row types we need to keep in the structure
		ImmutableHashSet<DimensionType> columnDimensionTypesToKeep = ImmutableHashSet.ToImmutableHashSet(modifierCollection
			.Flatten()
			.SelectMany(x => x.ModifierCore.Include.Concat(x.ModifierCore.Exclude))
			.OfType<ColumnTypeFilter>()
			.Select(x => x.DimensionType));

		// Kept types are read from the cloned modifiers, so only types a column or row type filter
		// still uses get written into the structure.
		ImmutableHashSet<DimensionType> rowDimensionTypesToKeep = ImmutableHashSet.ToImmutableHashSet(modifierCollection
			.Flatten()
			.SelectMany(x => x.ModifierCore.Include.Concat(x.ModifierCore.Exclude))
			.OfType<RowTypeFilter>()
			.Select(x => x.DimensionType));

		var columnDimensionTypes = _modifierResourceData.ColumnDimensionTypes;
		var rowDimensionTypes = _modifierResourceData.RowDimensionTypes;

		// clear them out if they're not kept in modifiers
		columnDimensionTypes = RemoveNonModifierDimensionTypes(columnDimensionTypes, columnDimensionTypesToKeep);
		// A type no modifier filters on is dropped, so importing does not mark structure
		// dimensions that nothing refers to.
		rowDimensionTypes = RemoveNonModifierDimensionTypes(rowDimensionTypes, rowDimensionTypesToKeep);

		// and setting the filters in the PageObject
		modifiablePageObject = GetUpdatedStructure(modifiablePageObject, modifiablePageObjectResult, columnDimensionTypes, rowDimensionTypes);

		return modifiablePageObject;
	}
}
