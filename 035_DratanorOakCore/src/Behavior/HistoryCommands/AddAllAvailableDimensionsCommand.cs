using Dratanor.Analytics;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.StructureProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    /// <summary>
    /// Adds all rows or columns to the specified <see cref="PageObject"/>, if it's a <see cref="TableObject"/>.
    /// If a <see cref="TableObject"/> is not specified, then the command should raise an <see cref="System.InvalidOperationException"/>.
    /// </summary>
    /// <remarks>
    /// If this command is run twice, nothing should occur the second time. This behavior is enforced by whichever <see cref="Processes.IProjectProcess"/> it uses.
    /// </remarks>
    public sealed class AddAllAvailableDimensionsCommand
    {
        /// <summary>
        /// Holds only the target key and direction; the table check happens when the process runs.
        /// </summary>
        public AddAllAvailableDimensionsCommand(Core.DocumentModel.PageObjectKey pageObjectKey, Tables.DimensionDirection direction)
        {
            PageObjectKey = pageObjectKey;
            Direction     = direction;
        }

        public Tables.DimensionDirection     Direction     { get; }
        public DocumentModel.PageObjectKey PageObjectKey { get; }
    }

    /// <summary>
    /// Handles the execution of an <see cref="AddAllAvailableDimensionsCommand"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("e17555fc-d192-445a-822e-6375650db848")]
    public sealed class AddAllAvailableDimensionsCommandHandler : ICommandHandler<AddAllAvailableDimensionsCommand, ICommandContext>
    {
        public void Execute(AddAllAvailableDimensionsCommand command, ICommandContext ctx)
        {
            // All work happens inside the process, so the page object is resolved at run time.
            ctx.Run(new Process(command.PageObjectKey, command.Direction));
        }

        /// <summary>
        /// Performs the mutation of the <see cref="Tables.Structure"/>.
        /// </summary>
        private class Process : ProjectVisitorProcess
        {
            private readonly Tables.DimensionDirection _direction;
            private readonly DocumentModel.PageObjectKey _pageObjectKey;

            /// <summary>
            /// Initializes an instance of the process.
            /// </summary>
            public Process(DocumentModel.PageObjectKey pageObjectKey, Tables.DimensionDirection direction)
            {
                _pageObjectKey = pageObjectKey;
                _direction     = direction;
            }

            /// <summary>
            /// Replaces the structure of the given <see cref="DocumentModel.TableObject"/> in the command's direction.
            /// </summary>
            protected override DocumentModel.IPageObject VisitPageObject(DocumentModel.IPageObject pageObject)
            {
                // Non-matching objects go to the base visitor, so any nested page objects are
                // still visited.
                if (pageObject.Key != _pageObjectKey)
                    return base.VisitPageObject(pageObject);

                if (!(pageObject is DocumentModel.TableObject tableObject))
                    throw new System.InvalidOperationException("Only TableObject can change structure");

                // A direct cast; a structure of another ITableStructure type throws
                // InvalidCastException.
                var oldStructure = (Tables.Structure)tableObject.Structure;
                var resultingStructure = oldStructure;
                // Directions other than Row and Column leave the structure unchanged.
                switch (_direction)
                {
                    case Tables.DimensionDirection.Row:
                        // The constructor is (columns, rows): Row empties the row structure and
                        // keeps the columns, so a second run yields the same result.
                        resultingStructure = new Tables.Structure(oldStructure.ColumnStructure, Tables.DimensionStructureV1.Empty);
                        break;
                    case Tables.DimensionDirection.Column:
                        resultingStructure = new Tables.Structure(Tables.DimensionStructureV1.Empty, oldStructure.RowStructure);
                        break;
                }

                return tableObject
                    .WithStructure(resultingStructure);
            }
        }
    }
}
