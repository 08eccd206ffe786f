/*
 * Creates a paste service for a UI manager and a document window.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	using Dratanor.PowerPoint.Augmentation;

	public interface IPasteServiceFactory
	{
		PasteService Create(Oak.Core.IUIManager uiManager, IDocumentWindow documentWindow);
	}
}
