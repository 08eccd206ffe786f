/*
 * Holds several slides selected together, in the order of the core slide range; it carries no
 * shapes, so IsSelected reports false for any shape.
 */
using System.Collections.Immutable;
using Dratanor.Office.Exceptions;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation { 
	/// <summary>
	/// Internal multiple slides selection.
	/// </summary>
	internal sealed class MultipleSlidesSelection : IMultipleSlidesSelection
	{
		internal MultipleSlidesSelection(ImmutableArray<ISlideInternal> slides)
		{
			Slides = slides;
		}

		/// <summary>
		/// The interface view gives the same slides typed as ISlide instead of the internal slide
		/// type.
		/// </summary>
		ImmutableArray<ISlide> IMultipleSlidesSelection.Slides => Slides.CastArray<ISlide>();
		
		internal ImmutableArray<ISlideInternal> Slides {get; }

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
			return string.Format("{0}. Slide count: {1}", "MultipleSlidesSelection", Slides.Length);
		}
		
		#endregion
	}
}
