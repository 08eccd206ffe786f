/*
 * Selection of exactly one shape on a slide; the slide is kept by the base class, and only this
 * shape counts as selected.
 */
namespace Dratanor.PowerPoint.Augmentation { 

	/// <summary>
	/// Internal single shape selection.
	/// </summary>
	internal class SingleShapeSelection : SingleSlideSelection, ISingleShapeSelection
	{
		internal SingleShapeSelection(ISlideInternal slide, IObject shape) : base(slide)
		{
			Shape = shape;
		}

		IObject ISingleShapeSelection.Shape => Shape;
		
		internal IObject Shape { get; }

		/// <inheritdoc />
		public override bool IsSelected(IObject shape)
		{
			// Both operands are typed as IObject, so == compares references: a distinct object
			// wrapping the same shape does not count as selected.
			return Shape == shape;
		}

		#region Overrrides

		/// <Remarks>
		/// Auto-generated
		/// inhertidoc </inhertidoc>
		public override string ToString()
		{
			return string.Format("{0}. Shape: {1}", "SingleShapeSelection", Shape);
		}
		#endregion
	}
}
