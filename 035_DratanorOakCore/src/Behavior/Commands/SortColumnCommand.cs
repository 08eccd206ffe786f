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
    /// Sorts a column on the selected column index.
    /// </summary>
    public sealed class SortColumnCommand
    {
        #region Constructors

        /// <summary>
        /// Instantiates a new SortColumnCommand.
        /// </summary>
        /// <param name="tableObject">The table object to apply the sorting on.</param>
        /// <param name="dimensionIndex">The dimension on which sorting is applied.</param>
        public SortColumnCommand(
            TableObject tableObject,
            StructureDimensionDefinition dimensionIndex,
            SortingDirection sortingDirection
        )
        {
            // Null is rejected here rather than at handling time, so a handler can rely on
            // TableObject always being set once a command exists. The exception names the
            // parameter, not the property.
            TableObject = tableObject ?? throw new ArgumentNullException( nameof( tableObject ) );
            // DimensionIndex is a StructureDimensionDefinition, not a number, and must not be
            // null; the constructor checks nothing beyond that, such as whether the dimension
            // belongs to the given table.
            DimensionIndex = dimensionIndex ?? throw new ArgumentNullException( nameof( dimensionIndex ) );
            // SortingDirection is a value passed through unchecked, so any value the enum type can
            // hold is accepted as given.
            SortingDirection = sortingDirection;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The index of the dimension on which sorting is applied.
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
