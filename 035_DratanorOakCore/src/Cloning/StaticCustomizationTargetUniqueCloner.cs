using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Tables;
using StructureDimensionKey = Dratanor.Oak.Core.Tables.StructureDimensionKey;

namespace Dratanor.Oak.Core.Cloning
{
    /// <summary>
    /// Rebuilds a styling target so it refers to renamed keys from a key map. Returns the same
    /// instance when nothing it holds was renamed, so callers can detect "unchanged" by reference.
    /// </summary>
    public sealed class StaticCustomizationTargetUniqueCloner : IUniqueCloner<IStaticCustomizationTarget>
    {
        /// <summary>
        /// Pairs each cell key whose column or row was renamed with its rebuilt key. Cells where
        /// neither part is on the map are left out entirely, so an empty result means nothing to
        /// replace.
        /// </summary>
        private static IEnumerable<(CellStructureKey oldCellKey, CellStructureKey newCellKey)> MapCellStructureKeys(ImmutableHashSet<CellStructureKey> keys, KeyMap keyMap)
        {
            return keys.Select(x =>
                    {
                        // GetValue yields a nullable result; a value only when this column was
                        // renamed.
                        var column = keyMap.GetValue<StructureDimensionKey>(x.ColumnKey);
                        var row = keyMap.GetValue<StructureDimensionKey>(x.RowKey);

                        return (oldCellKey: x, keyChanges: (column, row));
                    })
                    .Where(x => x.keyChanges.Item1.HasValue || x.keyChanges.Item2.HasValue)
                    .Select(x =>
                    {
                        // Only the unchanged half falls back to the old key, so a partly renamed
                        // cell keeps its other coordinate.
                        var oldCellKey = x.oldCellKey;

                        // New column or default if it wasn't on the key map
                        var column = x.keyChanges.column ?? x.oldCellKey.ColumnKey;

                        // New row or default if it wasn't on the key map
                        var row = x.keyChanges.row ?? x.oldCellKey.RowKey;

                        return (oldCellKey, keyChanges: (column, row));
                    })
                    .Select(x => (oldCellKey: x.oldCellKey, newCellKey: new CellStructureKey(x.keyChanges.column, x.keyChanges.row)));
        }

        /// <summary>
        /// Unknown target types and targets whose key is not on the map fall through to the final
        /// return and come back as the same instance.
        /// </summary>
        public IStaticCustomizationTarget CloneWithKeyMap(IStaticCustomizationTarget target, KeyMap keyMap)
        {
            // One or more of the explicit keys are included in this, so we need to remove/update those keys
            switch (target)
            {
                case ColumnsCustomizationTarget columnsTarget:
                {
                    // Memoize caches the filtered pairs so the two enumerations below see one
                    // evaluation of the key map lookups, not two.
                    var keyChanges = columnsTarget.ColumnKeys.Select(x => (oldKey: x, newKey: keyMap.GetValue<StructureDimensionKey>(x))).Where(x => x.newKey.HasValue).Select(x => (x.oldKey, newKey: x.newKey.Value)).Memoize();

                    // Old keys are removed and new ones added as sets. If a new key equals a
                    // column already present, Union keeps it once, so the result can hold fewer
                    // keys than the input. This target is always rebuilt, even when no key
                    // changed.
                    return new ColumnsCustomizationTarget(columnsTarget.ColumnKeys.Except(keyChanges.Select(x => x.oldKey)).Union(keyChanges.Select(x => x.newKey)));
                }

                case RowsCustomizationTarget rowsTarget:
                {
                    var keyChanges = rowsTarget.RowKeys.Select(x => (oldKey: x, newKey: keyMap.GetValue<StructureDimensionKey>(x))).Where(x => x.newKey.HasValue).Select(x => (x.oldKey, newKey: x.newKey.Value)).Memoize();

                    // Same set rule as for columns: renamed rows are replaced, duplicates collapse
                    // and a new instance is always returned.
                    return new RowsCustomizationTarget(rowsTarget.RowKeys.Except(keyChanges.Select(x => x.oldKey)).Union(keyChanges.Select(x => x.newKey)));
                }

                case SpecificCellsCustomizationTarget specificCellsTarget:
                {
                    // Each changed cell is swapped for its rebuilt key; unchanged cells stay as
                    // they are.
                    var keyChangesOld = MapCellStructureKeys(specificCellsTarget.CellKeys, keyMap).Memoize();
                    return new SpecificCellsCustomizationTarget(specificCellsTarget.CellKeys.Except(keyChangesOld.Select(x => x.oldCellKey)).Union(keyChangesOld.Select(x => x.newCellKey)));
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case CategoryLabelCustomizationTarget categoryLabelTarget:
                {
                    // A break here leaves the switch and returns the original target untouched.
                    if (!keyMap.TryGet<StructureDimensionKey>(categoryLabelTarget.CategoryKey, out var value))
                    {
                        break;
                    }

                    return new CategoryLabelCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case CategoryLabelOfLevelCustomizationTarget categoryLabelTarget:
                {
                    if (!keyMap.TryGet<StructureDimensionKey>(categoryLabelTarget.CategoryKey, out var value))
                    {
                        break;
                    }

                    // The level is carried over unchanged; only the category key is remapped.
                    return new CategoryLabelOfLevelCustomizationTarget(value, categoryLabelTarget.Level);
                }

                // Data target has zero or more sub targets
                // Copies are unchanged
                case CompositeCustomizationTarget compositeTarget:
                {
                    // Capacity equals the sub-target count so MoveToImmutable below can hand over
                    // the array; it throws if the count does not match, so every sub-target must
                    // be added exactly once.
                    var builder = ImmutableArray.CreateBuilder<IStaticCustomizationTarget>(compositeTarget.Targets.Length);
                    var region = false;

                    foreach (var subTarget in compositeTarget.Targets)
                    {
                        // Recursion lets nested composites be remapped to any depth.
                        var newTarget = CloneWithKeyMap(subTarget, keyMap);
                        // Reference equality is the change signal, since unchanged sub-targets
                        // come back as the same object. A sub-target of a kind that always
                        // rebuilds, such as a column or row target, marks the composite as
                        // changed.
                        if (!ReferenceEquals(newTarget, subTarget))
                        {
                            region = true;
                        }

                        builder.Add(newTarget);
                    }

                    // No sub-target changed, so the original composite is kept instead of an equal
                    // copy.
                    if (!region)
                    {
                        break;
                    }

                    return new CompositeCustomizationTarget(builder.MoveToImmutable());
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case DataPointCustomizationTarget dataPointTarget:
                {
                    // Category and series are remapped independently. The second step reads the
                    // already updated category key, so both renames survive when both keys are on
                    // the map.
                    if (keyMap.TryGet<StructureDimensionKey>(dataPointTarget.CategoryKey, out var categoryKey))
                    {
                        dataPointTarget = new DataPointCustomizationTarget(dataPointTarget.SeriesKey, categoryKey);
                    }

                    // When only one key is mapped, exactly one new target is built; when neither
                    // is mapped, the original instance is returned.
                    if (keyMap.TryGet<SeriesKey>(dataPointTarget.SeriesKey, out var seriesKey))
                    {
                        dataPointTarget = new DataPointCustomizationTarget(seriesKey, dataPointTarget.CategoryKey);
                    }

                    return dataPointTarget;
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case DataPointLabelCustomizationTarget dataPointTarget:
                {
                    // Same two-step remap as for data points, with the label type carried over.
                    if (keyMap.TryGet<StructureDimensionKey>(dataPointTarget.CategoryKey, out var categoryKey))
                    {
                        dataPointTarget = new DataPointLabelCustomizationTarget(dataPointTarget.SeriesKey, categoryKey, dataPointTarget.Type);
                    }

                    if (keyMap.TryGet<SeriesKey>(dataPointTarget.SeriesKey, out var seriesKey))
                    {
                        dataPointTarget = new DataPointLabelCustomizationTarget(seriesKey, dataPointTarget.CategoryKey, dataPointTarget.Type);
                    }

                    return dataPointTarget;
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case GanttMilestoneCustomizationTarget milestoneTarget:
                {
                    if (!keyMap.TryGet<GanttMilestoneKey>(milestoneTarget.MilestoneKey, out var value))
                    {
                        break;
                    }

                    return new GanttMilestoneCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case GanttMilestoneLabelCustomizationTarget milestoneTarget:
                {
                    if (!keyMap.TryGet<GanttMilestoneKey>(milestoneTarget.MilestoneKey, out var value))
                    {
                        break;
                    }

                    return new GanttMilestoneLabelCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case GanttProcessCustomizationTarget ganttProcessTarget:
                {
                    // Process keys are looked up under the DocumentModel key type, not the Gantt
                    // namespace key types used for milestones and swimlanes.
                    if (!keyMap.TryGet<DocumentModel.GanttProcessKey>(ganttProcessTarget.ProcessKey, out var value))
                    {
                        break;
                    }

                    return new GanttProcessCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case GanttActivityCustomizationTarget ganttActivityProcessTarget:
                {
                    // Activities are keyed by a structure dimension key, so a renamed row or
                    // column can move an activity target.
                    if (!keyMap.TryGet<StructureDimensionKey>(ganttActivityProcessTarget.Key, out var value))
                    {
                        break;
                    }

                    return new GanttActivityCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case GanttProcessLabelCustomizationTarget ganttProcessTarget:
                {
                    if (!keyMap.TryGet<DocumentModel.GanttProcessKey>(ganttProcessTarget.ProcessKey, out var value))
                    {
                        break;
                    }

                    return new GanttProcessLabelCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case GanttSwimlaneSeparatorCustomizationTarget swimlaneTarget:
                {
                    if (!keyMap.TryGet<GanttSwimlaneKey>(swimlaneTarget.SwimlaneKey, out var value))
                    {
                        break;
                    }

                    return new GanttSwimlaneSeparatorCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case GanttActivityBorderCustomizationTarget ganttActivityTarget:
                {
                    if (!keyMap.TryGet<StructureDimensionKey>(ganttActivityTarget.Key, out var value))
                    {
                        break;
                    }

                    return new GanttActivityBorderCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SeriesCustomizationTarget seriesTarget:
                {
                    if (!keyMap.TryGet<SeriesKey>(seriesTarget.SeriesKey, out var value))
                    {
                        break;
                    }

                    return new SeriesCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SeriesLabelCustomizationTarget seriesLabelTarget:
                {
                    if (!keyMap.TryGet<SeriesKey>(seriesLabelTarget.SeriesKey, out var value))
                    {
                        break;
                    }

                    // The label type is kept; only the series key is remapped.
                    return new SeriesLabelCustomizationTarget(value, seriesLabelTarget.Type);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SeriesMarkerCustomizationTarget seriesTarget:
                {
                    if (!keyMap.TryGet<SeriesKey>(seriesTarget.SeriesKey, out var value))
                    {
                        break;
                    }

                    return new SeriesMarkerCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SeriesRadarOutlineCustomizationTarget seriesTarget:
                {
                    if (!keyMap.TryGet<SeriesKey>(seriesTarget.SeriesKey, out var value))
                    {
                        break;
                    }

                    return new SeriesRadarOutlineCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case DataPointRadarOutlineCustomizationTarget dataPointTarget:
                {
                    // Same two-step remap of category then series as for data points.
                    if (keyMap.TryGet<StructureDimensionKey>(dataPointTarget.CategoryKey, out var categoryKey))
                    {
                        dataPointTarget = new DataPointRadarOutlineCustomizationTarget(dataPointTarget.SeriesKey, categoryKey);
                    }

                    if (keyMap.TryGet<SeriesKey>(dataPointTarget.SeriesKey, out var seriesKey))
                    {
                        dataPointTarget = new DataPointRadarOutlineCustomizationTarget(seriesKey, dataPointTarget.CategoryKey);
                    }

                    return dataPointTarget;
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SingleAuxiliaryCustomizationTarget singleAuxiliarytarget:
                {
                    if (!keyMap.TryGet<ModifierAuxiliaryKey>(singleAuxiliarytarget.AuxiliaryKey, out var value))
                    {
                        break;
                    }

                    return new SingleAuxiliaryCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SingleAuxiliaryLabelCustomizationTarget singleAuxiliarytarget:
                {
                    if (!keyMap.TryGet<ModifierAuxiliaryKey>(singleAuxiliarytarget.AuxiliaryKey, out var value))
                    {
                        break;
                    }

                    return new SingleAuxiliaryLabelCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SingleAuxiliaryFillCustomizationTarget singleAuxiliarytarget:
                {
                    if (!keyMap.TryGet<ModifierAuxiliaryKey>(singleAuxiliarytarget.AuxiliaryKey, out var value))
                    {
                        break;
                    }

                    return new SingleAuxiliaryFillCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SingleAuxiliaryMarkerCustomizationTarget singleAuxiliarytarget:
                {
                    if (!keyMap.TryGet<ModifierAuxiliaryKey>(singleAuxiliarytarget.AuxiliaryKey, out var value))
                    {
                        break;
                    }

                    return new SingleAuxiliaryMarkerCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SingleMarkerCustomizationTarget dataPointTarget:
                {
                    // Same two-step remap of category then series as for data points.
                    if (keyMap.TryGet<StructureDimensionKey>(dataPointTarget.CategoryKey, out var categoryKey))
                    {
                        dataPointTarget = new SingleMarkerCustomizationTarget(dataPointTarget.SeriesKey, categoryKey);
                    }

                    if (keyMap.TryGet<SeriesKey>(dataPointTarget.SeriesKey, out var seriesKey))
                    {
                        dataPointTarget = new SingleMarkerCustomizationTarget(seriesKey, dataPointTarget.CategoryKey);
                    }

                    return dataPointTarget;
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case CategoryTotalLabelCustomizationTarget categoryLabelTarget:
                {
                    if (!keyMap.TryGet<StructureDimensionKey>(categoryLabelTarget.CategoryKey, out var value))
                    {
                        break;
                    }

                    return new CategoryTotalLabelCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SingleTotalLabelCustomizationTarget singleTotalTarget:
                {
                    if (!keyMap.TryGet<StructureDimensionKey>(singleTotalTarget.CategoryKey, out var value))
                    {
                        break;
                    }

                    // The constructor takes the type first and the category key second, the
                    // reverse of the property order used elsewhere.
                    return new SingleTotalLabelCustomizationTarget(singleTotalTarget.Type, value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case SingleValueAxisCustomizationTarget arrangementKeyTarget:
                {
                    if (!keyMap.TryGet<ValueAxisKey>(arrangementKeyTarget.ValueAxisKey, out var value))
                    {
                        break;
                    }

                    return new SingleValueAxisCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case ValueAxisLabelCustomizationTarget arrangementKeyTarget:
                {
                    if (!keyMap.TryGet<ValueAxisKey>(arrangementKeyTarget.ValueAxisKey, out var value))
                    {
                        break;
                    }

                    return new ValueAxisLabelCustomizationTarget(value);
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case ValueAxisTitleLabelCustomizationTarget arrangementKeyTarget:
                {
                    if (!keyMap.TryGet<ValueAxisKey>(arrangementKeyTarget.ValueAxisKey, out var value))
                    {
                        break;
                    }

                    return new ValueAxisTitleLabelCustomizationTarget(value);
                }

                // Target has multiple explicit keys -> need to remove/update the copies of the changed keys
                case TextInColumnsCustomizationTarget columnsTarget:
                {
                    // Same set rule as for column targets: replaced keys are removed, new ones
                    // added, duplicates collapse.
                    var keyChanges = columnsTarget.ColumnKeys.Select(x => (oldKey: x, newKey: keyMap.GetValue<StructureDimensionKey>(x))).Where(x => x.newKey.HasValue).Select(x => (x.oldKey, newKey: x.newKey.Value)).Memoize();

                    return new TextInColumnsCustomizationTarget(columnsTarget.ColumnKeys.Except(keyChanges.Select(x => x.oldKey)).Union(keyChanges.Select(x => x.newKey)));
                }

                // Target has multiple explicit keys -> need to remove/update the copies of the changed keys
                case TextInRowsCustomizationTarget rowsTarget:
                {
                    // Same set rule as for row targets.
                    var keyChanges = rowsTarget.RowKeys.Select(x => (oldKey: x, newKey: keyMap.GetValue<StructureDimensionKey>(x))).Where(x => x.newKey.HasValue).Select(x => (x.oldKey, newKey: x.newKey.Value)).Memoize();

                    return new TextInRowsCustomizationTarget(rowsTarget.RowKeys.Except(keyChanges.Select(x => x.oldKey)).Union(keyChanges.Select(x => x.newKey)));
                }

                // Data target has multiple explicit keys -> need to remove/update the copies of the changed keys
                case CellGraphicsCustomizationTarget multipleKeysTarget:
                {
                    // Cell keys are read from CellKeySet here rather than CellKeys, but the
                    // replacement rule is the same as for specific cells.
                    var keyChanges = MapCellStructureKeys(multipleKeysTarget.CellKeySet, keyMap).Memoize();
                    return new CellGraphicsCustomizationTarget(multipleKeysTarget.CellKeySet.Except(keyChanges.Select(x => x.oldCellKey)).Union(keyChanges.Select(x => x.newCellKey)));
                }

                // Data target has one explicit key pair
                // Copies are unchanged
                case ModifierGraphicsCustomizationTarget modifierGraphicsTarget:
                {
                    if (!keyMap.TryGet<ModifierKey>(modifierGraphicsTarget.ModifierKey, out var value))
                    {
                        break;
                    }

                    return new ModifierGraphicsCustomizationTarget(value);
                }

                // Target has multiple explicit keys -> need to remove/update the copies of the changed keys
                case TextInSpecificCellsCustomizationTarget specificCellsTarget:
                {
                    // Same cell replacement rule as for specific cells targets.
                    var keyChangesOld = MapCellStructureKeys(specificCellsTarget.CellKeys, keyMap).Memoize();
                    return new TextInSpecificCellsCustomizationTarget(specificCellsTarget.CellKeys.Except(keyChangesOld.Select(x => x.oldCellKey)).Union(keyChangesOld.Select(x => x.newCellKey)));
                }
            }

            // Reached for unknown target types and for unmatched single-key targets; the caller
            // gets back the very instance it passed in.
            return target;
        }

        /// <summary>
        /// Targets create no keys of their own, so cloning one never adds entries to the key map.
        /// </summary>
        public KeyMap GenerateKeyMap(IStaticCustomizationTarget original)
        {
            return KeyMap.Empty;
        }
    }
}
