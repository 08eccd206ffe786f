/*
 * Shared empty selection, returned when nothing is selected or the view offers nothing to resolve;
 * no shape counts as selected in it.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	/// <summary>
	/// Internal 'None' selection.
	/// </summary>
	internal sealed class NoneSelection : INoneSelection
	{
		static NoneSelection()
		{
			// The static constructor builds the one instance and the private constructor prevents
			// any other.
			Instance = new NoneSelection();
		}

		private NoneSelection()
		{
		}
		
		internal static NoneSelection Instance { get; }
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
			return "NoneSelection";
		}
		#endregion
	}
}
