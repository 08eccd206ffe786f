/*
 * Selection of one whole slide, and base of the shape selections, which keep the slide and
 * override IsSelected; by itself it selects no shape.
 */
namespace Dratanor.PowerPoint.Augmentation { 

	/// <summary>
	/// Interna lsingle slide selection.
	/// </summary>
	internal class SingleSlideSelection : ISingleSlideSelection
	{
		internal SingleSlideSelection(ISlideInternal slide)
		{
			Slide = slide;
		}

		ISlide ISingleSlideSelection.Slide => Slide;
		
		internal ISlideInternal Slide { get; }

		/// <inheritdoc />
		public virtual bool IsSelected(IObject shape)
		{
			// Virtual so the shape subclasses can report their own shapes; a plain slide selection
			// contains none.
			return false;
		}

		#region Overrrides

		/// <Remarks>
		/// Auto-generated
		/// inhertidoc </inhertidoc>
		public override string ToString()
		{
			return string.Format("{0}. Slide: {1}", "SingleSlideSelection", Slide);
		}
		#endregion
	}
}
