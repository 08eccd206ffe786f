/*
 * Immutable request to insert dimensions into a table. It carries the table key, a structure
 * snapshot, an ordering, a direction and a delegate that supplies the insertion points. Its shape
 * matches the duplicate command, but it has no progress or metric attributes.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using static Dratanor.Oak.Core.Tables.Structure;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class InsertDimensionsCommand
    {
        /// <summary>
        /// Throws ArgumentNullException for a null delegate or snapshot. The table key, ordering
        /// and direction are accepted as given.
        /// </summary>
        public InsertDimensionsCommand(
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
