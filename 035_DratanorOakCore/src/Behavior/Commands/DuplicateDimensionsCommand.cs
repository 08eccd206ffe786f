/*
 * Immutable request to duplicate dimensions of a table: it bundles the table key, a structure
 * snapshot, an ordering, a direction and a delegate that yields the dimension definitions to act
 * on. The constructor rejects a null delegate or snapshot. The key, ordering and direction are
 * stored without checks.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using static Dratanor.Oak.Core.Tables.Structure;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.Commands
{

    [VisualizeProgress]
    [TrackMetric("92867697-8da5-4025-b164-3716ef7c916a")]
    public sealed class DuplicateDimensionsCommand
    {
        public DuplicateDimensionsCommand(
            Func<ImmutableArray<StructureDimensionDefinition>> insertionPoints,
            PageObjectKey tableObjectKey,
            Snapshot structure,
            Ordering ordering,
            DimensionDirection direction)
        {
            if (insertionPoints == null)
            {
                throw new ArgumentNullException("insertionPoints");
            }
            if (structure == null)
            {
                throw new ArgumentNullException("structure");
            }
            InsertionPoints = insertionPoints;
            TableObjectKey = tableObjectKey;
            Structure = structure;
            Ordering = ordering;
            Direction = direction;
        }


        public DimensionDirection Direction
        {
            get;
        }


        /// <summary>
        /// This is a delegate, not an array, so the definitions are produced only when a consumer
        /// invokes it, not when the command is built.
        /// </summary>
        public Func<ImmutableArray<StructureDimensionDefinition>> InsertionPoints
        {
            get;
        }

        public Ordering Ordering
        {
            get;
        }

        public Snapshot Structure
        {
            get;
        }


        public PageObjectKey TableObjectKey
        {
            get;
        }
    }
}
