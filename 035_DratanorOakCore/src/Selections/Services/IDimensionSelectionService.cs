using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation.Extensions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Selections.Services
{
    /// <summary>
    /// Holds the selection of some dimension of some <see cref="Structure"/>.
    /// </summary>
    public interface IDimensionSelectionService
    {
        /// <summary>
        /// Returns the data keys that are currently selected.
        /// </summary>
        ImmutableArray<StructureDimensionResult> GetSelected();

        /// <summary>
        /// Returns the dimension indices that are currently selected.
        /// </summary>
        ImmutableArray<int> GetSelectedIndices();
    }
}
