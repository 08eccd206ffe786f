namespace Dratanor.PowerPoint.Augmentation { 

	/// <summary>
	/// Internal unkown shapes selection.
	/// </summary>
	internal class UnknownShapesSelection : SingleSlideSelection, IUnknownShapesSelection
	{
		/// <summary>
		/// The slide is known but its shapes could not be read, so no shape ever counts as
		/// selected.
		/// </summary>
		internal UnknownShapesSelection(ISlideInternal slide) : base(slide)
		{
		}

		#region Overrrides

		/// <inheritdoc />
		public override bool IsSelected(IObject shape)
		{
			return false;
		}

		/// <Remarks>
		/// Auto-generated
		/// inhertidoc </inhertidoc>
		public override string ToString()
		{
			return "UnknownShapesSelection";
		}
		#endregion
	}
}
