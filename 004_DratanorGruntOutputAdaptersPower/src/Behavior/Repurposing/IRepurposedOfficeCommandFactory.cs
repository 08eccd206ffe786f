/*
 * Builds a repurposed Office command from a UI manager, a PowerPoint adapter and a document
 * window.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
	using Dratanor.Oak.Core;
	using Dratanor.PowerPoint.Augmentation;

	public interface IRepurposedOfficeCommandFactory
	{
		IRepurposedOfficeCommand CreateCommand(IUIManager uiManager, PowerPointAdapter outputAdapter, IDocumentWindow documentWindow);
	}
}
