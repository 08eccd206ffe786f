/*
 * Widens the current selection to similar shapes. Which path it takes depends on what is selected.
 * If PowerPoint reports a single native shape selection, the command's service selects shapes by
 * trait. Otherwise the single selected Oak page object is found on the active page, and a new
 * selection is pushed to the UI manager's selection pipeline. That selection holds every object on
 * the page with the same runtime type.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Dratanor.Library.Extensions;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.UI.Enums;
    using Dratanor.PowerPoint.Augmentation;
    using System.Collections.Immutable;
    using System.Linq;

    /// <summary>
    /// Command handler for the <see cref="SelectSimilarShapesCommand"/> command
    /// </summary>
    public class SelectSimilarShapesCommandHandler : ICommandHandler<SelectSimilarShapesCommand>
    {
        /// <inheritdoc />
        public void Execute(SelectSimilarShapesCommand command)
        {
            // A single native shape is handed to the service, which selects visible, unlocked
            // shapes including images and tables. The return keeps the Oak pipeline unchanged on
            // this path.
            if (command.DocumentWindow.Selection is ISingleShapeSelection)
            {
                command.Service.SelectShapes(ShapeSelectionTrait.IncludeImages | ShapeSelectionTrait.Visible | ShapeSelectionTrait.Unlocked | ShapeSelectionTrait.IncludeTables);
                return;
            }

            var pipeline = command.UiManager.SelectionPipeline;
            var selectionResult = pipeline.LastResult;
            var selection = selectionResult.PageObjectSelections.ExclusiveOrDefault();
            // If there is no page object selection to work from, the command ends without changing
            // anything.
            if (selection == null)
            {
                return;
            }

            var selectedPageObject = command.UiManager.Window.ActivePage.Objects.Where(x => x.Key == selection.PageObjectKey).ExclusiveOrDefault();
            // If the selected key does not resolve to a single object on the active page, nothing
            // changes.
            if (selectedPageObject == null)
            {
                return;
            }

            // Matching uses the exact runtime type, so derived types do not match, and the
            // selected object is included. For example, if three objects share the selected one's
            // class and two others do not, the new selection holds those three.
            var selectedPageObjects = command.UiManager.Window.ActivePage.Objects.Where(x => x.GetType() == selectedPageObject.GetType()).Select(Oak.Core.SelectionSystem.PageSelection.Create).ToImmutableList();
            // The new selection is built from the last selection result, with its page object
            // selections replaced by the matched objects.
            pipeline.Push(selectionResult.Selection.WithPageObjectSelections(selectedPageObjects));
        }
    }
}
