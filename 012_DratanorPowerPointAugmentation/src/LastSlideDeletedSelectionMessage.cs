/*
 * Singleton message paired with a none selection when the core presentation has no slides left but
 * the augmented slide list still has some.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	internal class LastSlideDeletedSelectionMessage : ISelectionMessage
	{
		static LastSlideDeletedSelectionMessage()
		{
			Instance = new LastSlideDeletedSelectionMessage();
		}

		private LastSlideDeletedSelectionMessage()
		{
		}
		
		internal static LastSlideDeletedSelectionMessage Instance { get; }
	}
}
