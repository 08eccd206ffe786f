using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The step of the increase and decrease font size commands on a table: each selected cell takes the next (or
/// previous) size of the font size domain (<see cref="FontSizeModule"/>) from the size its text shows now, so cells
/// of different sizes keep their order; the cells that step to the same size are set by one process.
/// </summary>
internal static class StaticFontSizeCommandHandlerModule
{
    /// <summary>
    /// Null when the page object is not a selected table or no selected cell shows text.
    /// </summary>
    public static ChangePageObjectProcess<TableObject>? CreateChangePageObjectFontSizeCompositeProcess(
        PageObjectKey pageObjectKey, ISelectionPipeline selectionPipeline, FontSizeChange change)
    {
        var selectionResult = selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(pageObjectKey);
        if (selectionResult is null) return null;

        var package = selectionResult.TableObjectResult.Package;
        var processes = selectionResult.SelectionTable.SelectedCellKeys
            .Select(cell => (Cell: cell, Path: package.FindBySelector(new TextInSpecificCellsCustomizationTarget(ImmutableHashSet.Create(cell)).GetSelector()).FirstOrDefault()))
            .Where(x => x.Path is not null)
            .GroupBy(x => FontSizeModule.ResolveFontSize(change, package.ResolveValue<double, FontSizeProperty>(x.Path)), x => x.Cell)
            .Select(group => (IProcess<TableObject, TableObject>)new SetTableObjectStaticFontSizeProcess(group.Key, new TextInSpecificCellsCustomizationTarget(group.ToImmutableHashSet())))
            .ToImmutableArray();

        return processes.IsEmpty ? null : ChangePageObjectProcess.Create(pageObjectKey, CompositeProcess.Create(processes));
    }
}
