/*
 * Holds the shapes selected together on one slide, in the order of the core shape range they were
 * built from; the slide itself is kept by the base class.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation { 

	/// <summary>
	/// Internal multiple shapes selection.
	/// </summary>
	internal sealed class MultipleShapesSelection : SingleSlideSelection, IMultipleShapesSelection
	{
		
		internal MultipleShapesSelection(ISlideInternal slide, ImmutableArray<IObject> shapes) : base(slide)
		{
			Shapes = shapes;
			// The same shapes back both the interface property and IsSelected, so the two always
			// agree.
			_shapes = ImmutableArray<IObject>.CastUp<IObject>(shapes);
		}

		ImmutableArray<IObject> IMultipleShapesSelection.Shapes => _shapes;
		
		internal ImmutableArray<IObject> Shapes{ get; }

		/// <inheritdoc />
		public override bool IsSelected(IObject shape)
		{
			// Membership uses the array's Contains with default equality, so a shape counts as
			// selected only if it equals one of the augmented objects stored here.
			return _shapes.Contains(shape);
		}

		#region Fields and Private
		
		/// <summary>
		/// For interface
		/// </summary>
		private ImmutableArray<IObject> _shapes;
		
		#endregion

		#region Overrrides

		/// <Remarks>
		/// Auto-generated
		/// inhertidoc </inhertidoc>
		public override string ToString()
		{
			return string.Format("{0}. Shape count: {1}", "MultipleShapesSelection", Shapes.Length);
		}
		#endregion
	}
}
