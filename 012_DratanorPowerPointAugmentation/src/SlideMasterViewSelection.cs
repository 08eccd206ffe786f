using Dratanor.Office.Exceptions;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
	/// <summary>
	/// Augmented slide master view selection.
	/// </summary>
	internal class SlideMasterViewSelection : ISlideMasterViewSelection
	{
		/// <inheritdoc />
		public bool IsSelected(IObject shape)
		{
			// A master view selection holds no slide shapes, so this always returns false.
			return false;
		}
	}
}
