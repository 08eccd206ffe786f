using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Selections.Services;

/// <summary>
/// Stateless service providing selection-transition methods that bridge structure changes
/// and new <see cref="DimensionSelection"/> records.
/// </summary>
/// <remarks>
/// All methods are pure factories for <see cref="ISelectionProcess"/> instances.
/// No instance state is required.
/// </remarks>
public static class SelectionTransition
{
    /// <summary>
    /// Creates a <see cref="SelectOnlyRowsProcess"/> or <see cref="SelectOnlyColumnsProcess"/>
    /// selection process based on the specified dimension direction.
    /// </summary>
    /// <param name="pageObjectKey">
    /// The key of the table that owns the structure being selected.
    /// </param>
    /// <param name="selections">
    /// The dimension selections to apply.
    /// </param>
    /// <param name="direction">
    /// The dimension direction determining whether to select rows or columns.
    /// </param>
    /// <returns>
    /// A <see cref="SelectOnlyRowsProcess"/> when <paramref name="direction"/> is
    /// <see cref="DimensionDirection.Row"/>, or a
    /// <see cref="SelectOnlyColumnsProcess"/> when <paramref name="direction"/> is
    /// <see cref="DimensionDirection.Column"/>.
    /// </returns>
    /// <exception cref="NotSupportedException">
    /// Thrown when <paramref name="direction"/> is not a recognized
    /// <see cref="DimensionDirection"/> value.
    /// </exception>
    public static ISelectionProcess CreateSelectOnlyDimensionsProcess(
        PageObjectKey pageObjectKey,
        ImmutableArray<DimensionSelection> selections,
        DimensionDirection direction) =>
        direction switch
        {
            DimensionDirection.Row => new SelectOnlyRowsProcess(
                pageObjectKey, selections),
            DimensionDirection.Column => new SelectOnlyColumnsProcess(
                pageObjectKey, selections),
            _ => throw new NotSupportedException(
                $"Unrecognized direction: {direction}"),
        };

    /// <summary>
    /// Finds the ordinal indices of the elements of the source sequence
    /// that are present in the given key set.
    /// </summary>
    /// <param name="keys">The keys to look up in the source sequence.</param>
    /// <param name="source">The source sequence in which to search for the keys.</param>
    /// <returns>
    /// An enumerable of zero-based indices representing the positions of
    /// the keys in the source sequence.
    /// </returns>
    public static IEnumerable<int> FindIndices(
        ImmutableHashSet<StructureDimensionKey> keys,
        ImmutableList<StructureDimensionKey> source) =>
        source.Select((Key, Index) => (Key, Index))
            .Where(x => keys.Contains(x.Key))
            .Select(x => x.Index);

    /// <summary>
    /// Creates a <see cref="DimensionSelection"/> array from a structure difference.
    /// </summary>
    /// <param name="newStructure">
    /// The updated structure whose dimensions have been modified.
    /// </param>
    /// <param name="oldStructure">
    /// The existing structure snapshot to compare against.
    /// </param>
    /// <param name="direction">
    /// The dimension direction specifying whether the comparison
    /// is for row or column dimensions.
    /// </param>
    /// <returns>
    /// An immutable array of <see cref="DimensionSelection"/> instances
    /// corresponding to the dimensions that were added.
    /// </returns>
    /// <exception cref="NotSupportedException">
    /// Thrown when the dimension direction is not recognized.
    /// </exception>
    public static ImmutableArray<DimensionSelection> FromDifference(
        Structure newStructure,
        Structure.Snapshot oldStructure,
        DimensionDirection direction) =>
        direction switch
        {
            DimensionDirection.Row => FromDifference(
                newStructure.RowStructure,
                oldStructure.Rows),
            DimensionDirection.Column => FromDifference(
                newStructure.ColumnStructure,
                oldStructure.Columns),
            _ => throw new NotSupportedException(
                $"Unrecognized direction: {direction}"),
        };

    /// <summary>
    /// Creates a <see cref="DimensionSelection"/> array from a dimension removal operation.
    /// </summary>
    /// <param name="newStructure">
    /// The updated structure from which dimensions have been removed.
    /// </param>
    /// <param name="oldStructure">
    /// The existing structure snapshot containing the dimensions.
    /// </param>
    /// <param name="oldSelectedDimensions">
    /// The set of dimension structure keys that were selected before removal.
    /// </param>
    /// <param name="direction">
    /// The dimension direction specifying whether the operation is for
    /// row or column dimensions.
    /// </param>
    /// <returns>
    /// An immutable array of <see cref="DimensionSelection"/> instances
    /// for the visible dimensions now at the positions of the previously selected ones.
    /// </returns>
    /// <exception cref="NotSupportedException">
    /// Thrown when the dimension direction is not recognized.
    /// </exception>
    public static ImmutableArray<DimensionSelection> FromDimensionRemoval(
        Structure newStructure,
        Structure.Snapshot oldStructure,
        ImmutableHashSet<StructureDimensionKey> oldSelectedDimensions,
        DimensionDirection direction) =>
        direction switch
        {
            DimensionDirection.Row => FromDimensionRemoval(
                newStructure.RowStructure,
                oldStructure.Rows.Select(x => x.StructureKey).ToImmutableList(),
                oldSelectedDimensions),
            DimensionDirection.Column => FromDimensionRemoval(
                newStructure.ColumnStructure,
                oldStructure.Columns.Select(x => x.StructureKey).ToImmutableList(),
                oldSelectedDimensions),
            _ => throw new NotSupportedException(
                $"Unrecognized direction: {direction}"),
        };

    /// <summary>
    /// Computes dimension selections for newly inserted dimensions by comparing
    /// the current structure contents against the previously known keys.
    /// </summary>
    /// <param name="updated">
    /// The current dimension structure after the change.
    /// </param>
    /// <param name="old">
    /// The previously known dimension results before the change.
    /// </param>
    /// <returns>
    /// An immutable array of <see cref="DimensionSelection"/> instances
    /// representing the newly selected dimensions.
    /// </returns>
    internal static ImmutableArray<DimensionSelection> FromDifference(
        DimensionStructure updated,
        ImmutableArray<Processes.StructureProcesses.StructureDimensionResult> old)
    {
        // A set is used so that a key appearing more than once in the updated structure is counted
        // once and lookups stay fast.
        HashSet<StructureDimensionKey> insertedKeys = [];

        foreach (StructureDimensionKey key in
            updated.Dimensions.Select(c => c.StructureKey))
        {
            insertedKeys.Add(key);
        }

        // Keys that existed before the change are removed, so only keys first seen in the updated
        // structure remain.
        insertedKeys.ExceptWith(old.Select(c => c.StructureKey));

        // The result follows the order of updated.Dimensions, not the set's order. For example,
        // old [A, B] and updated [A, X, B, Y] give selections [X, Y] in that order.
        return updated.Dimensions
            .Where(d =>
                insertedKeys.Contains(d.StructureKey))
            .Select(d => new DimensionSelection(d.StructureKey))
            .ToImmutableArray();
    }

    /// <summary>
    /// Picks the dimensions that now sit at the positions the selected ones held before removal.
    /// Positions count visible dimensions only in the updated structure. A position past the end
    /// gives no selection.
    /// </summary>
    private static ImmutableArray<DimensionSelection> FromDimensionRemoval(
        DimensionStructure updated,
        ImmutableList<StructureDimensionKey> old,
        ImmutableHashSet<StructureDimensionKey> oldSelectedDimensions)
    {
        // With no dimensions left there is nothing to take the removed ones' place, so the result
        // is empty.
        if (updated.Dimensions.Length == 0)
        {
            return ImmutableArray<DimensionSelection>.Empty;
        }

        // Indices are ascending because FindIndices keeps the order of old. For example, old [A,
        // B, C, D] with {B, D} selected gives [1, 3]. Selected keys that are not in old are
        // ignored.
        var removedIndices = FindIndices(oldSelectedDimensions, old).ToArray();
        // The capacity is only an upper bound, because indices that fall past the visible
        // dimensions are skipped below.
        var builder = ImmutableArray.CreateBuilder<DimensionSelection>(
            removedIndices.Length);

        // A null IsVisible counts as visible. Hidden dimensions are left out, so an index
        // addresses the n-th visible dimension.
        StructureDimensionDefinition[] visibleDimensions =
            [.. updated.Dimensions.Where(x => !x.IsVisible.HasValue || x.IsVisible.Value)];

        foreach (int index in removedIndices)
        {
            // Removing trailing dimensions can leave fewer visible ones than the old index. For
            // example, with 2 visible dimensions, index 3 adds nothing, so the result may be empty
            // even when something was selected.
            if (index < visibleDimensions.Length)
            {
                DimensionSelection selection = new(
                    visibleDimensions[index].StructureKey);

                builder.Add(selection);
            }
        }

        return builder.ToImmutable();
    }
}
