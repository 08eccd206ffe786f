using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.History;
using Dratanor.Oak.Core.Processes;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// Sorts a column on the selected row index.
    /// </summary>
    public sealed class SortRowCommand
    {
        #region Constructors

        /// <summary>
        /// Instantiates a new SortRowCommand.
        /// </summary>
        /// <param name="tableObject">The table object to apply the sorting on.</param>
        /// <param name="dimensionIndex">The index on which sorting is applied.</param>
        public SortRowCommand(
            TableObject tableObject,
            StructureDimensionDefinition dimensionIndex,
            SortingDirection sortingDirection
        )
        {
            // Same rule as the column command: the table must be given up front, so a null table
            // fails at construction instead of inside the row sort handler.
            TableObject = tableObject ?? throw new ArgumentNullException( nameof( tableObject ) );
            // The row dimension must not be null; whether it describes a row of this table is not
            // checked here and is left to whatever handles the command.
            DimensionIndex = dimensionIndex ?? throw new ArgumentNullException( nameof( dimensionIndex ) );
            // The direction is stored exactly as passed, with no validation or default applied.
            SortingDirection = sortingDirection;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The index of the dimension to apply the sorting on.
        /// </summary>
        public StructureDimensionDefinition DimensionIndex { get; }

        /// <summary>
        /// The sorting direction.
        /// </summary>
        public SortingDirection SortingDirection { get; }
        /// <summary>
        /// The table object the sorting command is applied to.
        /// </summary>
        public TableObject TableObject { get; }

        #endregion
    }
}
