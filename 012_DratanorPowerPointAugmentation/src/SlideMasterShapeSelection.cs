/*
 * Shared marker for a text or shape selection in a master view; it carries no objects, so
 * IsSelected returns false for every shape and only the one static instance exists.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	internal class SlideMasterShapeSelection : ISelection, ISlideMasterShapeSelection
	{
		static SlideMasterShapeSelection()
		{
			Instance = new SlideMasterShapeSelection();
		}

		private SlideMasterShapeSelection()
		{
		}
		
		internal static SlideMasterShapeSelection Instance { get; }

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
			return "SlideMasterShapeSelection";
		}
		#endregion
	}
}
