/*
 * Shows a quick-find popup below the command's element that lists each candidate data definition
 * for a table structure dimension. For every candidate, a new structure snapshot with that
 * dimension's data key replaced is computed up front. That snapshot is wrapped in a baked
 * set-table-structure command bound to the item.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.DTO;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// A command handler that lists available data for a table structure dimension and lets the user change the data used for the dimension.
    /// </summary>
    public sealed class StartChangeDataCommandHandler : ICommandHandler<StartChangeDataCommand, ICommandContext>
    {
        /// <summary>
        /// Builds one quick-find item from the current snapshot, with the given structure keys
        /// switched to this data's key along rows or columns. The item is labeled with the data's
        /// name, icon and category.
        /// </summary>
        private IQuickFindItem CreateItem(Dratanor.Data.Infrastructure.DataDimensionDefinition data, Dratanor.Oak.Core.Tables.Structure.Snapshot currentSnapshot, PageObjectKey pageObjectKey, DimensionDirection direction, StructureDimensionKey[] structureKeys, IUIManager uiManager)
        {
            Structure newSnapshot;
            switch (direction)
            {
                case DimensionDirection.Row:
                    newSnapshot = currentSnapshot.ChangeRowsDataKey(structureKeys, data.Key);
                    break;
                case DimensionDirection.Column:
                    newSnapshot = currentSnapshot.ChangeColumnsDataKey(structureKeys, data.Key);
                    break;
                default:
                    // Directions other than row and column throw here, and because Execute builds
                    // every item eagerly, one such direction fails the whole list.
                    throw new System.NotImplementedException(direction.GetType().Name + " is not implemented.");
            }

            return CommandQuickFindItem.Create(
                uiManager.StatefulCommandHandlerContainer.Bake(new Core.Behavior.HistoryCommands.SetTableStructureCommand(pageObjectKey, newSnapshot)),
                data.Name, DataDimensionMetaDataManager.GetIcon(data), DataDimensionMetaDataManager.GetCategory(data));
        }

        /// <inheritdoc/>
        public void Execute(StartChangeDataCommand command, ICommandContext ctx)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException(nameof(command));
            }

            var uiManager = ctx.Window.UIManager;
            // Wraps the single structure key in an array, the form the snapshot change methods
            // take.
            var keys = ImmutableArray.Create(command.StructureKey).ToArray();
            var items = command.DataCandidates.Select(x => CreateItem(x, command.Structure, command.PageObjectKey, command.Direction, keys, uiManager)).ToArray();

            // The tag joins the page object key and direction; for a row change it ends in
            // "-ChangeData-Row". It is passed along with the popup's content creator.
            var tag = command.PageObjectKey.ToString() + "-ChangeData-" + command.Direction.ToString();
            
            uiManager.Execute(new Oak.Core.Positioning.UIFloatingAutoCloseOperation(new Oak.Core.Positioning.UIOperationContentCreator(() => new QuickFindVM(items, uiManager, false), tag), command.Element, System.Windows.Controls.Primitives.PlacementMode.Bottom));
        }
    }
}
