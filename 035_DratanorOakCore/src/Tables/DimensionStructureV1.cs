/*
 * An immutable table structure: an ordered list of structure dimension definitions, a set of
 * excluded data keys, and optional sorting and filter definitions. Each public change method calls
 * a private static helper that works on the list and returns a new instance; the parts it does not
 * touch are carried over. The excluded set holds data keys that were hidden or replaced.
 * GenerateDerived merges the custom dimensions with the data dimensions and does not add those
 * excluded keys back automatically. The Serializer stores the four properties in fixed slots.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.Serialization.Composites;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Tables
{
    public sealed partial class DimensionStructureV1 : IDataEquatable<DimensionStructureV1>
    {
        /// <summary>
        /// Null lists throw. The Maybe arguments are stored unchecked.
        /// </summary>
        public DimensionStructureV1(ImmutableList<StructureDimensionDefinition> dimensions, ImmutableHashSet<DataDimensionKey> excluded, Maybe<SortingDefinition> sortingDefinition, Maybe<FilterDefinition> filterDefinition)
        {
            Dimensions = dimensions ?? throw new ArgumentNullException(nameof(dimensions));
            Excluded = excluded ?? throw new ArgumentNullException(nameof(excluded));
            FilterDefinition = filterDefinition;
            SortingDefinition = sortingDefinition;
        }

        public ImmutableList<StructureDimensionDefinition> Dimensions { get; }

        public ImmutableHashSet<DataDimensionKey> Excluded { get; }

        public Maybe<FilterDefinition> FilterDefinition { get; }

        public Maybe<SortingDefinition> SortingDefinition { get; }

        /// <summary>
        /// Has no dimensions, no exclusions, and empty sorting and filter.
        /// </summary>
        public static readonly DimensionStructureV1 Empty;
        /// <summary>
        /// The width that Generate gives to automatically added dimensions.
        /// </summary>
        private static readonly GridLength s_defaultSize;

        static DimensionStructureV1()
        {
            s_defaultSize = GridLength.Star;

            Empty = new DimensionStructureV1(ImmutableList<StructureDimensionDefinition>.Empty, ImmutableHashSet<DataDimensionKey>.Empty, Maybe<SortingDefinition>.Empty, Maybe<FilterDefinition>.Empty);
        }
        /// <summary>
        /// Appends at the end with Star width and a key from keyGenerator. Duplicate data keys are
        /// not rejected.
        /// </summary>
        private static ImmutableList<StructureDimensionDefinition> Add(ImmutableList<StructureDimensionDefinition> input, DataDimensionKey dataKey, Func<DataDimensionKey, StructureDimensionKey> keyGenerator)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            return input.Add(new StructureDimensionDefinition(keyGenerator(dataKey), dataKey, GridLength.Star));
        }

        /// <summary>
        /// Excluded is left alone, so a data key that is already excluded stays excluded.
        /// </summary>
        public DimensionStructureV1 AddBlankDimension(DataDimensionKey dataKey, Func<DataDimensionKey, StructureDimensionKey> keyGenerator)
        {
            return new DimensionStructureV1(Add(Dimensions, dataKey, keyGenerator), Excluded, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// Retargets the listed dimensions to dataKey in place, keeping their positions. A data key
        /// that no longer appears on any dimension moves into the exclusion set. For example, with
        /// [s1:A, s2:B, s3:A], changing s1 and s2 to C gives removedKeys {A, B} and currentKeys
        /// {A}, because s3 still uses A. Only B is then added to the exclusion set, and C is taken
        /// out of it if present.
        /// </summary>
        private static (ImmutableList<StructureDimensionDefinition> result, ImmutableHashSet<DataDimensionKey> excluded) ChangeDataKey(
            ImmutableList<StructureDimensionDefinition> input,
            ImmutableHashSet<DataDimensionKey> excludedDataKeys,
            StructureDimensionKey[] structureKeys,
            DataDimensionKey dataKey)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (structureKeys == null)
            {
                throw new ArgumentNullException(nameof(structureKeys));
            }

            var result = input.ToBuilder();
            // Duplicate keys collapse here. Each match is removed, so anything left over is a key
            // that was not found.
            var queue = new HashSet<StructureDimensionKey>(structureKeys);
            var currentKeys = new HashSet<DataDimensionKey>();
            var removedKeys = new HashSet<DataDimensionKey>();
            for (var i = result.Count - 1; i >= 0; i--)
            {
                var item = result[i];
                if (queue.Contains(item.StructureKey))
                {
                    // Removing and then inserting at the same index keeps the dimension's
                    // position.
                    result.RemoveAt(i);
                    var newItem = item.WithDataKey(dataKey);
                    result.Insert(i, newItem);

                    queue.Remove(item.StructureKey);
                    removedKeys.Add(item.DataKey);
                }
                else
                {
                    // Only dimensions that are not being changed count as still using their data
                    // key.
                    currentKeys.Add(item.DataKey);
                }
            }

            if (queue.Count > 0)
            {
                // Throws before anything is returned, so the current instance and its list stay
                // unchanged.
                throw new InvalidOperationException($"Could not find all dimensions to change data key. {queue.Count} missing.");
            }

            // A data key that another dimension still uses is not excluded.
            removedKeys.ExceptWith(currentKeys);

            var excluded = excludedDataKeys.Union(removedKeys);

            //when changing a dimension to something that is not already represented the dimension are taken out of the "automatically added excludelist" and could thereby be "glitched" by something initiated the autocreation.
            if (excluded.Contains(dataKey))
            {
                excluded = excluded.Remove(dataKey);
            }

            return (result.ToImmutable(), excluded);
        }
        public DimensionStructureV1 ChangeDimensionDataKeys(StructureDimensionKey[] structureKeys, DataDimensionKey dataKey)
        {
            var (result, excluded) = ChangeDataKey(Dimensions, Excluded, structureKeys, dataKey);
            return new DimensionStructureV1(result, excluded, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// Uses the same lookup as ChangeDataKey but only swaps the dimension type. The exclusion
        /// set is returned untouched.
        /// </summary>
        private static (ImmutableList<StructureDimensionDefinition> result, ImmutableHashSet<DataDimensionKey> excluded) ChangeDimensionType(ImmutableList<StructureDimensionDefinition> input, ImmutableHashSet<DataDimensionKey> excludedDataKeys, StructureDimensionKey[] structureKeys, DimensionType dimensionType)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (structureKeys == null)
            {
                throw new ArgumentNullException(nameof(structureKeys));
            }

            var result = input.ToBuilder();
            var queue = new HashSet<StructureDimensionKey>(structureKeys);
            for (var i = result.Count - 1; i >= 0; i--)
            {
                var item = result[i];
                if (queue.Contains(item.StructureKey))
                {
                    var newItem = item.WithDimensionType(dimensionType);
                    result[i] = newItem;
                    queue.Remove(item.StructureKey);
                }
            }

            if (queue.Count > 0)
            {
                // Throws if any requested key is missing. The builder is discarded, so nothing
                // changes.
                throw new InvalidOperationException($"Could not find all dimensions to change data key. {queue.Count} missing.");
            }

            return (result.ToImmutable(), excludedDataKeys);
        }
        public DimensionStructureV1 ChangeDimensionTypes(StructureDimensionKey[] structureKeys, DimensionType dimensionType)
        {
            var (result, excluded) = ChangeDimensionType(Dimensions, Excluded, structureKeys, dimensionType);
            return new DimensionStructureV1(result, excluded, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// Finds the first dimension with the insertion key and returns its index for Before, or
        /// the next index for After. For example, in [a, b, c] with b and After, the index is 2.
        /// The new dimension copies that dimension's Size. Throws when the key is absent.
        /// </summary>
        private static (int InsertionPointIndex, StructureDimensionDefinition NewDimension) CreateNewDimensionFromInsertionPoint(StructureDimensionKey insertionPoint, ImmutableList<StructureDimensionDefinition> dimensions, DataDimensionKey dataKey, Ordering ordering,
            Func<DataDimensionKey, StructureDimensionKey> keyGenerator)
        {
            if (keyGenerator == null)
            {
                throw new ArgumentNullException(nameof(keyGenerator));
            }

            for (var i = 0; i < dimensions.Count; i++)
            {
                var dimension = dimensions[i];
                if (dimension.StructureKey == insertionPoint)
                {
                    if (ordering == Ordering.After)
                    {
                        i++;
                    }
                    return (i, new StructureDimensionDefinition(keyGenerator(dataKey), dataKey, dimension.Size));
                }
            }
            throw new InvalidOperationException($"Could not find a matching insertion point: [{insertionPoint}]");
        }
        /// <summary>
        /// Keys that are not present are ignored. Excluded is not updated, so a deleted dimension
        /// whose data key is still among the data dimensions comes back on the next
        /// GenerateDerived, which is unlike HideDimensions.
        /// </summary>
        private static ImmutableList<StructureDimensionDefinition> DeleteDimensions(ImmutableList<StructureDimensionDefinition> input, ImmutableHashSet<StructureDimensionKey> structureKeys)
        {
            return input.RemoveAll(x => structureKeys.Contains(x.StructureKey));
        }
        public DimensionStructureV1 DeleteDimensions(ImmutableHashSet<StructureDimensionKey> structureKeys)
        {
            return new DimensionStructureV1(DeleteDimensions(Dimensions, structureKeys), Excluded, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// Works in two passes. The first keeps the custom dimensions whose data key still exists,
        /// in custom order, and drops the rest. The second appends each data dimension that is
        /// neither excluded nor already represented, in data order, with Star width and Content
        /// type. For example, custom [x:A, y:Z] with data [A, B, C] and excluded {C} gives [x:A,
        /// auto B]. The exclusion set never removes custom dimensions.
        /// </summary>
        private static ImmutableList<StructureDimensionDefinition> Generate(ImmutableList<StructureDimensionDefinition> customDimensions, ImmutableHashSet<DataDimensionKey> excludedAutoDimensions, ImmutableList<DataDimensionDefinition> dataDimensions, Func<DataDimensionKey, StructureDimensionKey> deterministicKeyGenerator)
        {
            if (deterministicKeyGenerator == null)
            {
                throw new ArgumentNullException(nameof(deterministicKeyGenerator));
            }

            // The capacity is an upper bound on the result size.
            var result = new List<StructureDimensionDefinition>(customDimensions.Count + dataDimensions.Count);

            var datakeys = new HashSet<DataDimensionKey>(dataDimensions.Select(d => d.Key));

            var handledKeys = new HashSet<DataDimensionKey>();

            for (var i = 0; i < customDimensions.Count; i++)
            {
                DataDimensionKey dataKey = customDimensions[i].DataKey;
                if (datakeys.Contains(dataKey))
                {
                    handledKeys.Add(dataKey);
                    result.Add(customDimensions[i]);
                }
            }

            for (var i = 0; i < dataDimensions.Count; i++)
            {
                DataDimensionKey dataKey = dataDimensions[i].Key;
                if (!excludedAutoDimensions.Contains(dataKey) && !handledKeys.Contains(dataKey))
                {
                    var def = new StructureDimensionDefinition(deterministicKeyGenerator(dataKey), dataKey, s_defaultSize, DimensionType.Content);
                    result.Add(def);
                }
            }
            return result.ToImmutableList();
        }
        /// <summary>
        /// Excluded is passed through, so repeated calls never re-add hidden data keys.
        /// </summary>
        public DimensionStructureV1 GenerateDerived(ImmutableList<DataDimensionDefinition> dataDimensions, Func<DataDimensionKey, StructureDimensionKey> keyGenerator)
        {
            return new DimensionStructureV1(Generate(Dimensions, Excluded, dataDimensions, keyGenerator), Excluded, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// Removes the dimensions and adds their data keys to the exclusion set, so that Generate
        /// does not add them back. Unknown keys are ignored.
        /// </summary>
        private static (ImmutableList<StructureDimensionDefinition> Result, ImmutableHashSet<DataDimensionKey> Excluded) HideDimensions(ImmutableList<StructureDimensionDefinition> input, ImmutableHashSet<DataDimensionKey> excluded, ImmutableArray<StructureDimensionKey> toHide)
        {
            var dataKeysToHide = input.FindAll(x => toHide.Contains(x.StructureKey)).Select(x => x.DataKey);
            return (input.RemoveAll(x => toHide.Contains(x.StructureKey)),
                    excluded.Union(dataKeysToHide));
        }
        public DimensionStructureV1 HideDimensions(ImmutableArray<StructureDimensionKey> toHide)
        {
            var (dimensions, excluded) = HideDimensions(Dimensions, Excluded, toHide);
            return new DimensionStructureV1(dimensions, excluded, SortingDefinition, FilterDefinition);
        }
        /// <summary>
        /// Swaps in a resized copy of every matching definition. Unknown keys are ignored without
        /// throwing, unlike ChangeDataKey.
        /// </summary>
        private ImmutableList<StructureDimensionDefinition> Resize(ImmutableList<StructureDimensionDefinition> source, StructureDimensionKey[] keys, GridLength size)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (keys == null)
            {
                throw new ArgumentNullException(nameof(keys));
            }

            // KeyMatches scans the key array for each definition, so the cost grows with
            // dimensions times keys.
            foreach (StructureDimensionDefinition d in source.FindAll(d => KeyMatches(keys, d.StructureKey)))
            {
                var newDefinition = d.WithSize(size);
                source = source.Replace(d, newDefinition);
            }
            return source;
        }
        public DimensionStructureV1 ResizeDimensions(StructureDimensionKey[] keys, GridLength size)
        {
            return new DimensionStructureV1(Resize(Dimensions, keys, size), Excluded, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// A reference match returns true and null returns false. Otherwise it compares dimensions
        /// element by element with data equality, Excluded with SequenceEqual, and both Maybe
        /// definitions with IsDataEqual.
        /// </summary>
        public bool IsDataEqual(DimensionStructureV1 other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            return
                other.Dimensions.IsSequenceDataEqual(Dimensions) &&
                other.Excluded.SequenceEqual(Excluded) &&
                other.SortingDefinition.IsDataEqual(SortingDefinition) &&
                other.FilterDefinition.IsDataEqual(FilterDefinition);
        }

        /// <summary>
        /// Replaces only the sorting, and passing Maybe.Empty clears it.
        /// </summary>
        public DimensionStructureV1 SetSortingDefinition(Maybe<SortingDefinition> definition)
        {
            return new DimensionStructureV1(Dimensions, Excluded, definition, FilterDefinition);
        }

        private static bool KeyMatches(StructureDimensionKey[] keys, StructureDimensionKey key)
        {
            for (var i = 0; i < keys.Length; i++)
            {
                if (keys[i] == key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Expects fromIndicies in ascending order, which MoveDimensions provides. It removes from
        /// the highest index down, so lower indices stay valid, and stores each definition in its
        /// original relative order. toIndex drops by one for each removed index below the original
        /// insert point. Example: [a, b, c, d, e] with from [0, 1] and to 4 removes b (to becomes
        /// 3) and then a (to becomes 2), leaving [c, d, e]. Inserting gives [c, d, a, b, e], so
        /// both items still land before e.
        /// </summary>
        private static ImmutableList<StructureDimensionDefinition> Move(ImmutableList<StructureDimensionDefinition> input, int[] fromIndicies, int toIndex)
        {
            if (fromIndicies == null)
            {
                throw new ArgumentNullException(nameof(fromIndicies));
            }
            if (fromIndicies.Length < 1)
            {
                throw new ArgumentException("must contain at least one index", nameof(fromIndicies));
            }
            // The uint cast turns a negative value into a huge one, so this single check rejects
            // both toIndex < 0 and toIndex > Count.
            if ((uint)toIndex > input.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(toIndex), "must in the range [0, Length] (inclusive)");
            }

            var result = input;
            var definitions = new StructureDimensionDefinition[fromIndicies.Length];
            var originalInsertIndex = toIndex;
            for (var i = fromIndicies.Length - 1; i >= 0; i--)
            {
                var index = fromIndicies[i];
                // An index out of range throws from the list indexer.
                definitions[i] = result[index];
                result = result.RemoveAt(index);

                if (originalInsertIndex > index)
                {
                    toIndex--;
                }
            }

            return result.InsertRange(toIndex, definitions);
        }
        public DimensionStructureV1 MoveDimensions(int[] fromIndicies, int toIndex)
        {
            // OrderBy builds a new array, so the caller's array is not reordered.
            fromIndicies = fromIndicies.OrderBy(i => i).ToArray();
            return new DimensionStructureV1(Move(Dimensions, fromIndicies, toIndex), Excluded, SortingDefinition, FilterDefinition);
        }

        /// <summary>
        /// Inserts from the last insertion point to the first, each index looked up in the input,
        /// so the earlier indices stay valid.
        /// </summary>
        private static ImmutableList<StructureDimensionDefinition> Insert(ImmutableList<StructureDimensionDefinition> input, ImmutableArray<StructureDimensionKey> insertionPoints,
            ImmutableArray<DataDimensionKey> dataKeys, Ordering ordering, Func<DataDimensionKey, StructureDimensionKey> keyGenerator)
        {
            var updated = input;
            // Insertion points and dataKeys are paired by position, so dataKeys must be at least
            // as long. With two inserts at the same spot their array order is kept: [a, b, c] with
            // points [b, b], keys [X, Y] and Before gives [a, Y, b, c] and then [a, X, Y, b, c].
            for (var i = insertionPoints.Length - 1; i >= 0; i--)
            {
                var (idx, newDimension) = CreateNewDimensionFromInsertionPoint(insertionPoints[i], input, dataKeys[i], ordering, keyGenerator);
                updated = updated.Insert(idx, newDimension);
            }

            return updated;
        }

        /// <summary>
        /// Excluded is not changed, so inserting an excluded data key leaves it in the exclusion
        /// set.
        /// </summary>
        public DimensionStructureV1 InsertDimensions(ImmutableArray<StructureDimensionKey> insertionPoints, ImmutableArray<DataDimensionKey> dataKeys, Ordering ordering, Func<DataDimensionKey,StructureDimensionKey> keyGenerator)
        {
            return new DimensionStructureV1(Insert(Dimensions, insertionPoints, dataKeys, ordering, keyGenerator), Excluded, SortingDefinition, FilterDefinition);
        }
        /// <summary>
        /// Stores the four properties in slots 0 to 3, and these slot numbers fix the order of the
        /// stored form. SkipConstructor is set, so the stored values are read without going through
        /// the constructor.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<DimensionStructureV1>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<ImmutableList<StructureDimensionDefinition>>(0, nameof(Dimensions));
                RegisterMember<ImmutableHashSet<DataDimensionKey>>(1, nameof(Excluded));
                RegisterMember<Maybe<SortingDefinition>>(2, nameof(SortingDefinition));
                RegisterMember<Maybe<FilterDefinition>>(3, nameof(FilterDefinition));
            }
        }
    }
}
