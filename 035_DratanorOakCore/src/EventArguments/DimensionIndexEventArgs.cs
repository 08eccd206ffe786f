/*
 * Event data carrying a StructureDimensionDefinition. The constructor throws ArgumentNullException
 * when it is null.
 */
using System;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.EventArguments
{
    public class DimensionIndexEventArgs : EventArgs
    {
        public DimensionIndexEventArgs(StructureDimensionDefinition dimensionIndex)
        {
            DimensionIndex = dimensionIndex ?? throw new ArgumentNullException(nameof(dimensionIndex));
        }

        public StructureDimensionDefinition DimensionIndex { get; }
    }
}
