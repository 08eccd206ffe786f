/*
 * Handles a command that highlights the cells of one page object whose row key matches a given
 * activity key. Execute builds a LiveHighlight from the command's page object key and a node-path
 * predicate, then pushes it to the injected highlight pipeline. Execute only captures the
 * predicate and does not run it.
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
public sealed class HighlightGanttActivityCommandHandler : ICommandHandler<HighlightGanttActivityCommand, ICommandContext>
{
    private readonly IHighlightPipeline _pipeline;

    public HighlightGanttActivityCommandHandler(IHighlightPipeline pipeline)
    {
        _pipeline = pipeline;
    }

    /// <summary>
    /// Matches only nodes annotated as cells, so any other node, including one with no annotation,
    /// gives false. A cell matches when the row part of its structure key equals the activity key.
    /// </summary>
    private bool IsRowActivity(ISyntaxNodePath nodePath, StructureDimensionKey activityKey)
    {
        if (nodePath.Current.Annotation is not CellSyntaxAnnotation cellAnnotation)
        {
            return false;
        }

        return cellAnnotation.StructureKey.RowKey == activityKey;
    }

    public void Execute(HighlightGanttActivityCommand command, ICommandContext ctx)
    {
        // The lambda captures the command, so each highlight tests against the activity key of the
        // command that created it.
        var LiveHighlight = new LiveHighlight(command.PageObjectKey, nodePath => IsRowActivity(nodePath, command.ActivityKey));
        _pipeline.Push(PageHighlight.Highlight(LiveHighlight));
    }
}

[PublicAPI]
public sealed record HighlightGanttActivityCommand(PageObjectKey PageObjectKey, StructureDimensionKey ActivityKey);
