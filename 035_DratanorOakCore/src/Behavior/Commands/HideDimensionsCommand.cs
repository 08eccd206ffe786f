/*
 * Immutable request to hide the selected dimensions of a table in one direction, carrying the
 * table key and a structure snapshot. The constructor throws ArgumentNullException for a null
 * snapshot or a null selection delegate.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using static Dratanor.Oak.Core.Tables.Structure;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class HideDimensionsCommand
    {
        public HideDimensionsCommand(PageObjectKey tableObjectKey, Snapshot structure, DimensionDirection direction, Func<ImmutableArray<StructureDimensionDefinition>> selectedDimensions)
        {
            if (structure == null)
            {
                throw new ArgumentNullException("structure");
            }
            if (selectedDimensions == null)
            {
                throw new ArgumentNullException("selectedDimensions");
            }
            TableObjectKey = tableObjectKey;
            Structure = structure;
            Direction = direction;
            SelectedDimensions = selectedDimensions;
        }


        public DimensionDirection Direction
        {
            get;
        }

        /// <summary>
        /// Each call to the delegate produces the selection at that moment, so a consumer may see a
        /// different set than existed when the command was created.
        /// </summary>
        public Func<ImmutableArray<StructureDimensionDefinition>> SelectedDimensions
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
