/*
 * Shared marker for a slide selection in a master view; it holds no slide, reports every shape as
 * not selected, and only its one static instance exists.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	internal class SlideMasterSlideSelection : ISelection, ISlideMasterSlideSelection
	{
		static SlideMasterSlideSelection()
		{
			Instance = new SlideMasterSlideSelection();
		}

		private SlideMasterSlideSelection()
		{
		}
		
		internal static SlideMasterSlideSelection Instance { get; }

		/// <inheritdoc />
		public bool IsSelected(IObject shape)
		{
			return false;
		}

		#region Overrrides

		/// <Remarks>
		/// Auto-generated
		/// inhertidoc </inhertidoc>
		public override string ToString()
		{
			return "SlideMasterSlideSelection";
		}
		#endregion
	}
}
