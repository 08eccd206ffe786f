using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Tables
{
    public sealed partial class DimensionStructure : IEquatable<DimensionStructure>
    {
        private static readonly GridLength s_defaultSize = GridLength.Star;

        /// <summary>
        /// The sorting and filter definitions may be null. Consumers and Equals handle them through
        /// nullable-aware comparisons.
        /// </summary>
        public static readonly DimensionStructure Empty = new DimensionStructure(ImmutableArray<StructureDimensionDefinition>.Empty, ImmutableHashSet.Create<StructureDimensionKey>(), null, null);

        public sealed class Serializer : CompositeSerializer<DimensionStructure>
        {
            protected override void Configure()
            {
                // Deserialization skips the constructor, so members must reach a valid state
                // through registration and migration. Excludes, for example, falls back to an
                // empty set.
                SkipConstructor = true;
                RegisterMigration<ImmutableList<StructureDimensionDefinition>>(0);
                RegisterMigration<Maybe<SortingDefinition>>(1);
                RegisterMigration<Maybe<FilterDefinition>>(2);

                RegisterMember<SortingDefinition>(3, nameof(SortingDefinition));
                RegisterMember<FilterDefinition>(4, nameof(FilterDefinition));
                RegisterMember<ImmutableHashSet<StructureDimensionKey>>(5, nameof(Excludes));
                RegisterMember<ImmutableArray<StructureDimensionDefinition>>(6, nameof(Dimensions));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Each legacy Maybe-wrapped value is copied into its newer member only when the
                // newer member was not written. Data that already has the new member keeps it.
                if (message.IsExplicitlySet(1) && !message.IsExplicitlySet(3))
                {
                    var sortingDefinition = message.GetMemberValue<Maybe<SortingDefinition>>(1).GetValueOrDefault();
                    message.OverwriteValue(3, sortingDefinition);
                }

                if (message.IsExplicitlySet(2) && !message.IsExplicitlySet(4))
                {
                    var filterDefinition = message.GetMemberValue<Maybe<FilterDefinition>>(2).GetValueOrDefault();
                    message.OverwriteValue(4, filterDefinition);
                }

                // existing configurations might not have set the excludes yet, using built-in migration strategy instead
                // as it is specified to use the default value
                message.SetMigrationDefaultValue(5, ImmutableHashSet<StructureDimensionKey>.Empty);

                // Older data stored the dimensions as an ImmutableList under member 0. They are
                // converted to the ImmutableArray member 6 unless member 6 was already written.
                if (message.IsExplicitlySet(0) && !message.IsExplicitlySet(6))
                {
                    var dimensions = message.GetMemberValue<ImmutableList<StructureDimensionDefinition>>(0).ToImmutableArray();
                    message.OverwriteValue(6, dimensions);
                }
            }
        }

        public DimensionStructure(
            ImmutableArray<StructureDimensionDefinition> dimensions,
            ImmutableHashSet<StructureDimensionKey> excludes,
            SortingDefinition sortingDefinition,
            FilterDefinition filterDefinition)
        {
            Dimensions = dimensions;
            Excludes = excludes;
            FilterDefinition = filterDefinition;
            SortingDefinition = sortingDefinition;
        }

        public ImmutableArray<StructureDimensionDefinition> Dimensions { get; }

        /// <summary>
        /// The keys of dimensions that should be ignored when generating a derived
        /// dimension structure from the current one. This is used to preserve hidden 
        /// dimension entries (such as additional hidden time attribute columns) that
        /// may not exist in the base data but should persist through regeneration.
        /// </summary>
        public ImmutableHashSet<StructureDimensionKey> Excludes { get; }
        public FilterDefinition FilterDefinition { get; }
        public SortingDefinition SortingDefinition { get; }

        public DimensionStructure AddBlankDimension(DataDimensionKey dataKey, Func<DataDimensionKey,StructureDimensionKey> keyGenerator)
        {
            return new DimensionStructure(AddRange(Dimensions, Excludes, new[] { dataKey }, keyGenerator), Excludes, SortingDefinition, FilterDefinition);
        }

        public DimensionStructure AddBlankDimensions(IEnumerable<DataDimensionKey> dataKeys, Func<DataDimensionKey,StructureDimensionKey> keyGenerator)
        {
            return new DimensionStructure(AddRange(Dimensions, Excludes, dataKeys, keyGenerator), Excludes, SortingDefinition, FilterDefinition);
        }

        private static ImmutableArray<StructureDimensionDefinition> AddRange(
            ImmutableArray<StructureDimensionDefinition> input,
            ImmutableHashSet<StructureDimensionKey> excludes,
            IEnumerable<DataDimensionKey> dataKeys,
            Func<DataDimensionKey,StructureDimensionKey> keyGenerator)
        {
            return input.AddRange(
                dataKeys.Select(key =>
                {
                    var structureKey = keyGenerator(key);
                    // Excluded structure keys are skipped here, so a blank dimension is never
                    // added for a key the user deleted.
                    if (excludes.Contains(structureKey))
                        return null;
                    return new StructureDimensionDefinition(
                        structureKey,
                        key,
                        GridLength.Star);
                })
                .ExceptNulls());
        }
 
        public DimensionStructure ChangeDimensionTypes(ImmutableHashSet<StructureDimensionKey> structureKeys, DimensionType dimensionType)
        {
            return new DimensionStructure(ChangeDimensionType(Dimensions, structureKeys, dimensionType), Excludes, SortingDefinition, FilterDefinition);
        }

        private static ImmutableArray<StructureDimensionDefinition> ChangeDimensionType(ImmutableArray<StructureDimensionDefinition> input, ImmutableHashSet<StructureDimensionKey> structureKeys, DimensionType dimensionType)
        {
            if(structureKeys.Count == 0)
                return input;

            foreach (var key in structureKeys)
            {
                // First throws if a key is not in the structure. Every key must exist.
                var def = input.First(x => x.StructureKey == key);
                var updated = def.WithDimensionType(dimensionType);
                // Replace swaps the first element equal to def. With duplicate equal definitions,
                // only the first one changes.
                input = input.Replace(def, updated);
            }

            return input;
        }

        /// <summary>
        /// Deletes dimensions from the structure.
        /// </summary>
        /// <param name="toDelete">The keys to delete.</param>
        /// <param name="toExclude">
        /// The keys to exclude for future generations. If null, defaults to <paramref name="toDelete"/>.
        /// This can be different from the deleted keys specifically when columns elements are being counted, because while
        /// we don't want to readd the actual column elements (since that's what we just deleted) we still need to make sure to
        /// not re-add non-hidden parent dimension elements. Those will still be hidden, but they will be in the structure definition
        /// and will mean that the hidden columns elements can't be generated anymore
        /// </param>
        public DimensionStructure DeleteDimensions(ImmutableHashSet<StructureDimensionKey> toDelete, ImmutableHashSet<StructureDimensionKey> toExclude = null)
        {
            var updated = DeleteDimensions(Dimensions, toDelete);
            toExclude ??= toDelete;
            // Deleted keys go into Excludes by default, so GenerateDerived will not re-create them
            // from the data later.
            var updatedExcludes = Excludes.Union(toExclude);

            // Sort rules whose sort key no longer matches a remaining dimension's data key are
            // dropped. If no rule remains, sorting is cleared to null rather than kept as an empty
            // definition.
            var sortingDef = SortingDefinition?.Pipe(x =>
            {
                var rules = x.Rules.Where(r => updated.Any(x => x.DataKey.Equals(r.SortKey)))
                    .ToImmutableList()
                    .Pipe(x.WithRules);
                if (rules.Rules.IsEmpty)
                    return null;
                return rules;
            });

            return new DimensionStructure(updated, updatedExcludes, sortingDef, FilterDefinition);
        }

        private static ImmutableArray<StructureDimensionDefinition> DeleteDimensions(ImmutableArray<StructureDimensionDefinition> input, ImmutableHashSet<StructureDimensionKey> structureKeys)
        {
            return input.RemoveAll(x => structureKeys.Contains(x.StructureKey));
        }

        public bool Equals(DimensionStructure other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null) return false;

            return other.Dimensions.IsSequenceDataEqual(Dimensions)
                && Excludes.SetEquals(other.Excludes)
                && SortingDefinition.IsNullableDataEqual(other.SortingDefinition)
                && FilterDefinition.IsNullableDataEqual(other.FilterDefinition);
        }

        public override bool Equals(object obj) => obj is DimensionStructure other && Equals(other);

        public DimensionStructure GenerateDerived(ImmutableArray<DataDimensionDefinition> dataDimensions, Func<DataDimensionKey, StructureDimensionKey> keyGenerator)
        {
            return new DimensionStructure(Generate(Dimensions, Excludes, dataDimensions, keyGenerator), Excludes, SortingDefinition, FilterDefinition);
        }

        private static ImmutableArray<StructureDimensionDefinition> Generate(
            ImmutableArray<StructureDimensionDefinition> customDimensions,
            ImmutableHashSet<StructureDimensionKey> excludes,
            ImmutableArray<DataDimensionDefinition> dataDimensions,
            Func<DataDimensionKey, StructureDimensionKey> deterministicKeyGenerator)
        {
            if (deterministicKeyGenerator is null)
                throw new ArgumentNullException(nameof(deterministicKeyGenerator));

            // With no existing dimensions, the layout is built straight from the data, in data
            // order, and Excludes is ignored.
            if (customDimensions.Length == 0)
                return GenerateFromData(dataDimensions, deterministicKeyGenerator);

            var structureDimensions = ImmutableArray.CreateBuilder<StructureDimensionDefinition>(customDimensions.Length + dataDimensions.Length);

            // We need to the Inner-W and Outer-W the same for every slice (given the structure)
            // For every data-dimension that isn't included, we need to create a new dimension and insert it.

            var dataKeys = new HashSet<DataDimensionKey>(dataDimensions.Select(d => d.Key));
            var cdims = new HashSet<DataDimensionKey>();
            // Custom dimensions whose data key is still present keep their order and settings.
            // Those whose data key has gone are dropped.
            for (var i = 0; i < customDimensions.Length; i++)
            {
                var cd = customDimensions[i];
                var ck = cd.DataKey;
                if (dataKeys.Contains(ck))
                {
                    cdims.Add(ck);
                    structureDimensions.Add(cd);
                }
            }

            // Data dimensions not yet covered are appended after the kept custom ones, in data
            // order, unless their generated key is excluded.
            for (var i = 0; i < dataDimensions.Length; i++)
            {
                var dd = dataDimensions[i];
                var dk = dd.Key;
                if (!cdims.Contains(dk))
                {
                    var structureKey = deterministicKeyGenerator(dk);

                    // Skip if this structure key is in the excludes set
                    if (excludes.Contains(structureKey))
                        continue;

                    var dim = new StructureDimensionDefinition(
                        structureKey,
                        dk,
                        s_defaultSize,
                        DimensionType.Content); // Never constrain newly generated Data-Dimensions

                    structureDimensions.Add(dim);
                }
            }

            return structureDimensions.ToImmutable();

        }

        private static ImmutableArray<StructureDimensionDefinition> GenerateFromData(ImmutableArray<DataDimensionDefinition> dataDimensions, Func<DataDimensionKey, StructureDimensionKey> deterministicKeyGenerator)
        {
            return dataDimensions.Select(dimension => new StructureDimensionDefinition(
                deterministicKeyGenerator(dimension.Key),
                dimension.Key,
                s_defaultSize,
                DimensionType.Content)) // Never constrain newly generated Data-Dimensions
                .ToImmutableArray();
        }

        /// <summary>
        /// Excludes is left out of the hash, and the dimensions and the sorting and filter
        /// definitions, which Equals compares by data, add only their length or presence. This
        /// stays consistent with Equals, because equal instances still hash the same; only
        /// collisions become more likely.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Dimensions.IsDefault ? 0 : Dimensions.Length, SortingDefinition is null, FilterDefinition is null);

        public DimensionStructure HideDimensions(ImmutableHashSet<StructureDimensionKey> toHide, ImmutableDictionary<StructureDimensionKey, bool> dimensionsVisibility)
        {
            return new DimensionStructure(HideDimensions(Dimensions, toHide, dimensionsVisibility), Excludes, SortingDefinition, FilterDefinition);
        }

        public DimensionStructure InsertDimensions(
            ImmutableArray<StructureDimensionKey> insertionPoints,
            ImmutableArray<DataDimensionKey> dataKeys,
            Ordering ordering,
            Func<DataDimensionKey, StructureDimensionKey> keyGenerator,
            Func<GridLength, GridLength> sizeResolver)
        {
            return new DimensionStructure(Insert(Dimensions, insertionPoints, dataKeys, ordering, keyGenerator, sizeResolver), Excludes, SortingDefinition, FilterDefinition);
        }

        private static ImmutableArray<StructureDimensionDefinition> HideDimensions(ImmutableArray<StructureDimensionDefinition> source, ImmutableHashSet<StructureDimensionKey> toHide, ImmutableDictionary<StructureDimensionKey, bool> dimensionsVisibility)
        {
            // An empty set is treated as a caller error, not as a no-op.
            if (toHide.Count == 0)
                throw new InvalidOperationException("We need at least one dimension to hide");

            foreach(var sk in toHide)
            {
                var toHideDim = source.First(x => x.StructureKey == sk);

                // Check the CURRENT visibility state of this dimension
                if (dimensionsVisibility.TryGetValue(toHideDim.StructureKey, out var currentlyVisible))
                {

                    // Create an updated type with inverted visibility
                    var updatedDim = toHideDim;
                    if (currentlyVisible)
                        updatedDim = updatedDim.WithVisibility(false); // Currently visible, thus making it hidden
                    else
                        updatedDim = updatedDim.WithVisibility(default); // Currently hidden, unhide it (use the same logic as UnhideDimension)

                    // Update the structure with the new dimension
                    source = source.Replace(toHideDim, updatedDim);
                }
            }

            return source;
        }

        private static ImmutableArray<StructureDimensionDefinition> Insert(ImmutableArray<StructureDimensionDefinition> input, ImmutableArray<StructureDimensionKey> insertionPoints,
            ImmutableArray<DataDimensionKey> dataKeys, Ordering ordering, Func<DataDimensionKey, StructureDimensionKey> keyGenerator, Func<GridLength, GridLength> sizeResolver)
        {
            // Needs to resolve the matching index to add to the data-field index later on
            if (insertionPoints.Length == 0)
                throw new InvalidOperationException("We need at least one insertion point to insert dimensions");

            if (insertionPoints.Length != dataKeys.Length)
                throw new InvalidOperationException($"The length of {nameof(insertionPoints)} ({insertionPoints.Length}) must match the length of {nameof(dataKeys)} ({dataKeys.Length})");

            var updated = input;
            // Every index is looked up in the original input rather than in the growing result,
            // and the inserts are then applied from the highest index down. Inserting at higher positions
            // first keeps the lower indices valid, so all new dimensions land next to the
            // neighbours they were asked for.
            var inserts = new List<(int Order, int Idx, StructureDimensionDefinition Dim)>();
            for (var i = insertionPoints.Length - 1; i >= 0; i--)
            {
                // The new dimension is cloned from the insertion-point dimension, so it keeps that
                // dimension's type and visibility. Only the key, the data key and the size (passed
                // through sizeResolver) change.
                var (idx, newDimension) = CreateNewDimensionFromInsertionPoint(insertionPoints[i], input, dataKeys[i], ordering, keyGenerator, sizeResolver);
                inserts.Add((i, idx, newDimension));
            }

            foreach (var x in inserts.OrderByDescending(x => x.Idx).ThenByDescending(x => x.Order))
                updated = updated.Insert(x.Idx, x.Dim);
            
            return updated;
        }

        private static (int Idx, StructureDimensionDefinition DimensionDefinition) CreateNewDimensionFromInsertionPoint(
            StructureDimensionKey insertionPoint,
            ImmutableArray<StructureDimensionDefinition> dimensions,
            DataDimensionKey dataKey,
            Ordering ordering,
            Func<DataDimensionKey, StructureDimensionKey> keyGenerator,
            Func<GridLength, GridLength> sizeResolver)
        {
            if (keyGenerator == null)
                throw new ArgumentNullException(nameof(keyGenerator));

            for (var i = 0; i < dimensions.Length; i++)
            {
                var currentDimension = dimensions[i];
                // When several dimensions share the key, the first match wins. If no match is
                // found, an exception is thrown after the loop.
                if (currentDimension.StructureKey == insertionPoint)
                {
                    if (ordering == Ordering.After)
                        i += 1;

                    var structureKey = keyGenerator(dataKey);
                    var size = sizeResolver(currentDimension.Size);
                    var newDimension = currentDimension.WithStructureKey(structureKey).WithDataKey(dataKey).WithSize(size);
                    return (i, newDimension);
                }
            }

            throw new InvalidOperationException($"Could not find a matching insertion point: [{insertionPoint}]");
        }

        private static ImmutableArray<StructureDimensionDefinition> Move(ImmutableArray<StructureDimensionDefinition> source, int[] fromIndices, int toIndex)
        {
            if (fromIndices.Length < 1)
                throw new ArgumentException("must contain at least one index", nameof(fromIndices));

            // The unsigned cast rejects negative values and values above Length in one comparison.
            // Length itself is allowed and means the items are appended at the end.
            if ((uint) toIndex > source.Length)
                throw new ArgumentOutOfRangeException(nameof(toIndex), "must in the range [0, Length] (inclusive)");

            var updated = source;
            var items = new StructureDimensionDefinition[fromIndices.Length];

            var orgToIndex = toIndex;
            // Removes from the highest source index down, so the lower indices in the sorted array
            // still point at the right items. Each removed index that sits before the original
            // target moves the target back by one. For example, moving indices [1, 3] to 5 in a
            // length-6 array gives a target of 3 after both removals.
            for (var i = fromIndices.Length - 1; i >= 0; i--)
            {
                var index = fromIndices[i];
                items[i] = updated[index];
                updated = updated.RemoveAt(index);

                if (orgToIndex > index)
                    toIndex--;
            }

            // The items keep their original relative order, because items[i] is filled by position
            // and not by the order of removal.
            return updated.InsertRange(toIndex, items);
        }

        public DimensionStructure MoveDimensions(ImmutableHashSet<StructureDimensionKey> fromIndices, StructureDimensionKey toIndex, Ordering ordering)
        {
            var indexedKeys = Dimensions.Select((x,i) => (x,i));
            // Move depends on ascending indices, so the selected keys are sorted by their position
            // in Dimensions. Keys that are not in the structure are dropped silently. An empty
            // result makes Move throw.
            var sortedIndices = indexedKeys.Where(x => fromIndices.Contains(x.x.StructureKey)).Select(x => x.i).OrderBy(i => i).ToArray();
            // Throws if the target key is not present. Ordering.After turns "before the target"
            // into "after the target" by adding one.
            var toIndexInt = indexedKeys.First(x => x.x.StructureKey == toIndex).i;
            toIndexInt += ordering == Ordering.After ? 1 : 0;
            return new DimensionStructure(Move(Dimensions, sortedIndices, toIndexInt), Excludes, SortingDefinition, FilterDefinition);
        }

        public DimensionStructure ResizeDimensions(ImmutableDictionary<StructureDimensionKey,GridLength> dimensionSizes)
        {
            var updated = Dimensions;
            // Keys are grouped by target size, so each distinct size needs only one pass over the
            // dimensions.
            var groups = dimensionSizes.GroupBy(x => x.Value, x => x.Key);
            foreach (var group in groups)
            {
                updated = Resize(updated, group.ToImmutableHashSet(), group.Key);
            }
            return new DimensionStructure(updated, Excludes, SortingDefinition, FilterDefinition);
        }

        public DimensionStructure ResizeDimensions(ImmutableHashSet<StructureDimensionKey> keys, GridLength size)
        {
            return new DimensionStructure(Resize(Dimensions, keys, size), Excludes, SortingDefinition, FilterDefinition);
        }

        private static ImmutableArray<StructureDimensionDefinition> Resize(ImmutableArray<StructureDimensionDefinition> source,
            ImmutableHashSet<StructureDimensionKey> keys, GridLength size)
        {
            // An empty key set returns the same array without copying it.
            if (keys.Count == 0)
                return source;

            var builder = source.ToBuilder();
            for (var i = 0; i < source.Length; i++)
            {
                var dim = builder[i];
                if (keys.Contains(dim.StructureKey))
                    builder[i] = dim.WithSize(size);
            }
            return builder.ToImmutable();
        }

        public bool StructureOrderEquals(DimensionStructure other)
        {
            // Compares only the order of structure keys. Sizes, types and visibility are ignored.
            if (Dimensions.Length != other.Dimensions.Length)
                return false;

            for (var i = 0; i < Dimensions.Length; i++)
            {
                if (!Dimensions[i].StructureKey.Equals(other.Dimensions[i].StructureKey))
                    return false;
            }
            return true;
        }

        public DimensionStructure UnhideDimensions(ImmutableHashSet<StructureDimensionKey> toUnhide, ImmutableDictionary<StructureDimensionKey, bool> dataDimensionVisibility)
        {
            return new DimensionStructure(UnhideDimensions(Dimensions, toUnhide, dataDimensionVisibility), Excludes, SortingDefinition, FilterDefinition);
        }

        private static ImmutableArray<StructureDimensionDefinition> UnhideDimensions(ImmutableArray<StructureDimensionDefinition> source, ImmutableHashSet<StructureDimensionKey> toUnhide, ImmutableDictionary<StructureDimensionKey, bool> dataDimensionVisibility)
        {
            if (toUnhide.IsEmpty)
                throw new InvalidOperationException("We need at least one dimension to unhide");

            foreach(var sk in toUnhide)
            {
                var toUnhideDim = source.First(x => x.StructureKey == sk);
                var unhidden = toUnhideDim;

                // Check what the visibility should be in the dimensions: unhide should remove whatever the value is in the data
                if (dataDimensionVisibility.TryGetValue(toUnhideDim.StructureKey, out var visibility))
                {
                    if (visibility)
                        unhidden = unhidden.WithVisibility(default);
                    else
                        unhidden = unhidden.WithVisibility(true);

                    source = source.Replace(toUnhideDim, unhidden);
                }
            }

            return source;
        }

        public DimensionStructure WithClearedSorting()
        {
            return new DimensionStructure(Dimensions, Excludes, default, FilterDefinition);
        }

        /// <summary>
        /// Returns a new DimensionStructure with specific keys removed from the excludes set.
        /// </summary>
        public DimensionStructure WithClearedExcludes(ImmutableArray<StructureDimensionKey> clearedKeys)
        {
            var updatedExcludes = Excludes.Except(clearedKeys);
            return new DimensionStructure(Dimensions, updatedExcludes, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// Returns a new DimensionStructure with all keys removed from the excludes set.
        /// </summary>
        public DimensionStructure WithClearedExcludes()
        {
            return new DimensionStructure(Dimensions, ImmutableHashSet<StructureDimensionKey>.Empty, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// Used to make sure the Rows are in the same sort-order as they are in the Data
        /// WARNING: This will make ALL generated dimensions visible!
        /// </summary>
        public DimensionStructure WithDataSortOrder(ImmutableArray<DataDimensionDefinition> dataDimensionDefinitions)
        {
            var dataDimensionKeys = dataDimensionDefinitions.Select(x => x.Key).ToArray();
            // Dimensions are ordered by the position of their data key in the data. Keys not found
            // give -1 and sort first. Within one data key, the dimension that carries the
            // deterministic generated key comes before any custom copies, because false sorts
            // before true.
            var structure = Dimensions.OrderBy(x => dataDimensionKeys.IndexOf(x.DataKey)).ThenBy(x => Structure.GenerateDeterministicStructureKey(x.DataKey) != x.StructureKey);
            return new DimensionStructure(structure.ToImmutableArray(), Excludes, SortingDefinition, FilterDefinition);
        }

        public DimensionStructure WithDimensions(ImmutableArray<StructureDimensionDefinition> dimensions)
        {
            return new DimensionStructure(dimensions, Excludes, SortingDefinition, FilterDefinition);
        }

        public DimensionStructure WithSortingDefinition(SortingDefinition definition)
        {
            return new DimensionStructure(Dimensions, Excludes, definition, FilterDefinition);
        }

        /// <summary>
        /// Ensures all Dimensions with <see cref="DimensionType.Content"/> defined receives the provide <see cref="DimensionType"/>, provided that it doesn't already exist in the non-content dimensions.
        /// This makes it more likely to maintain legacy behavior for existing data.
        /// </summary>
        /// <param name="map">A map, indexed by its index in the <see cref="Dimensions"/>, to a given <see cref="DimensionType"/> we want to ensure exists on this structure.</param>
        /// <returns>An updated <see cref="DimensionStructure"/>. If the map is empty, this returns the same instance.</returns>
        public DimensionStructure EnsureNonContentDimensionTypesExistByIndex(ImmutableDictionary<int,DimensionType> map)
        {
            if (map.IsEmpty)
                return this;

            // We want the list to be memoized to avoid numerous iterations of the dimensions.
            var existingDimensionTypes = Dimensions.Select(x => x.DimensionType).Distinct().Memoize();

            // Get the entries we want to change
            // We need to check that we aren't changing an index to content, that its valid, and ensure that no dimensions currently have this dimension type.
            var toUpdate = map
                .Where(x => x.Value != DimensionType.Content)
                .Where(x => x.Key < Dimensions.Length)
                .Where(x => !existingDimensionTypes.Contains(x.Value));

            var dimensions = Dimensions;
            foreach (var item in toUpdate)
            {
                var index = item.Key;
                var type = item.Value;
                var dimension = Dimensions[index];
                // Only content dimensions receive the new type.
                if (dimension.DimensionType != DimensionType.Content)
                    continue;

                // Update the index with the new Dimension Type
                var updatedDimension = dimension.WithDimensionType(type);
                dimensions = dimensions.SetItem(index, updatedDimension);
            }

            return WithDimensions(dimensions);
        }
    }

}
