namespace Dratanor.Oak.Core.Processes.Selection;

public static class SelectionPipelineExtensions
{
	/// <summary>
	/// Runs the process on the pipeline's latest result and pushes the selection it produces.
	/// </summary>
	public static void Push(this ISelectionPipeline pipeline, ISelectionProcess selectionProcess)
	{
		pipeline.Push(selectionProcess.Resolve(pipeline.LastResult ));
	}
}
