namespace Dratanor.Oak.Core.Processes.Highlighting;

/// <summary>
/// Takes the page highlight in and emits the highlight results of the latest project result.
/// </summary>
public interface IHighlightPipeline : IPipelineSource<PageHighlight>, IPipelineTarget<PageHighlightResult>, IDisposable
{
}
