/*
 * Page object result that also exposes a position definition.
 */
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Processes;

public interface IRenderablePageObjectResult : IPageObjectResult
{
    IPositionDefinition Position { get; }
}
