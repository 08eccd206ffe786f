/*
 * Pipeline from page selections to page selection results, with Preview taking an input directly.
 */
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public interface ISelectionPipeline : IPipelineSource<PageSelection>, IPipelineTarget<PageSelectionResult>
{
    PageSelectionResult Preview(PageSelection input);
}
