/*
 * Handles a command that highlights the cells of one page object whose column key matches a given
 * key. Execute wraps a node-path predicate and the page object key in a LiveHighlight and pushes
 * it to the injected highlight pipeline. Execute only captures the predicate and does not run it.
 */
namespace Dratanor.Oak.Core.Commands;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

using JetBrains.Annotations;

[PublicAPI]
[VisualizeProgress]
public sealed class HighlightGanttColumnCommandHandler :
    ICommandHandler<HighlightGanttColumnCommand, ICommandContext>
{
    private readonly IHighlightPipeline _pipeline;

    public HighlightGanttColumnCommandHandler(
        IHighlightPipeline pipeline
    )
    {
        _pipeline = pipeline;
    }

    /// <summary>
    /// Non-cell nodes, and nodes without an annotation, never match. A cell matches only when the
    /// column part of its structure key equals the requested column key.
    /// </summary>
    private bool IsColumn(ISyntaxNodePath nodePath, StructureDimensionKey columnKey)
    {
        if (nodePath.Current.Annotation is not CellSyntaxAnnotation cellAnnotation)
        {
            return false;
        }

        return cellAnnotation.StructureKey.ColumnKey == columnKey;
    }

    public void Execute(HighlightGanttColumnCommand command, ICommandContext ctx)
    {
        // The lambda captures the command, so the highlight keeps testing against this command's
        // column key.
        var LiveHighlight = new LiveHighlight(command.PageObjectKey, nodePath => IsColumn(nodePath, command.ColumnKey));

        _pipeline.Push(PageHighlight.Highlight(LiveHighlight));
    }
}

[PublicAPI]
public sealed record HighlightGanttColumnCommand(PageObjectKey PageObjectKey, StructureDimensionKey ColumnKey);
