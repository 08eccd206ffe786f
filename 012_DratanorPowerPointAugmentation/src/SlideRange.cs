/*
 * Wraps a core slide range: Dispose and MoveTo pass straight to it, and enumeration maps each core
 * slide to an augmented one.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.PowerPoint.Augmentation
{
	internal class SlideRange : ISlideRange
	{
		private readonly Dratanor.PowerPoint.ISlideRange _coreSlideRange;
		private readonly ISlideCollectionInternal _slideCollection;

		public SlideRange(Dratanor.PowerPoint.ISlideRange coreSlideRange, ISlideCollectionInternal slideCollection)
		{
			_coreSlideRange = coreSlideRange;
			_slideCollection = slideCollection;
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public void Dispose() => _coreSlideRange.Dispose();

		public IEnumerator<ISlide> GetEnumerator()
		{
			// Slides are resolved through the slide collection's GetAugmented rather than wrapped
			// anew here.
			foreach (var coreSlide in _coreSlideRange)
				yield return _slideCollection.GetAugmented(coreSlide);
		}

		public void MoveTo(int toPos) => _coreSlideRange.MoveTo(toPos);
	}
}
