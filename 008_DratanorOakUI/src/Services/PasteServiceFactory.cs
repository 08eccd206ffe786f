/*
 * Creates a new PasteService for each Create call, passing the three arguments through; the
 * constructor throws ArgumentNullException if any is null.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.UI.Services
{
	public class PasteServiceFactory : IPasteServiceFactory
	{
		public PasteServiceFactory()
		{
		}

		public IPasteService Create(IUIManager uiManager,
																DocumentUtilityHub documentUtilities,
																DocumentInteractionHub documentInteractionHub)
		{
			return new PasteService(uiManager, documentUtilities, documentInteractionHub);
		}
	}
}
