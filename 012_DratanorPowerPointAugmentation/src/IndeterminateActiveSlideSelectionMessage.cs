/*
 * Singleton message paired with a none selection when the slide range can't be read and the core
 * presentation does not simply lack slides that the augmented list still holds.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	internal class IndeterminateActiveSlideSelectionMessage : ISelectionMessage
	{
		static IndeterminateActiveSlideSelectionMessage()
		{
			Instance = new IndeterminateActiveSlideSelectionMessage();
		}

		private IndeterminateActiveSlideSelectionMessage()
		{
		}
		
		internal static IndeterminateActiveSlideSelectionMessage Instance { get; }
	}
}
