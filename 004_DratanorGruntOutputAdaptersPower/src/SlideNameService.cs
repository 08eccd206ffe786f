/*
 * Resolves a page key to its slide through the native finder and returns either the slide's index
 * or a display name for it. When no slide is found, the miss is logged and a fallback value is
 * returned instead.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Logging;
using Dratanor.Foundation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public sealed class SlideNameService : IPageNameService
	{
		private readonly INativeFinder _nativeFinder;

		public SlideNameService(INativeFinder nativeFinder)
		{
			_nativeFinder = nativeFinder ?? throw new ArgumentNullException(nameof(nativeFinder));
		}

		public int GetIndex(PageKey pageKey)
		{
			Maybe<ISlide> slide = _nativeFinder.FindSlide(pageKey);

			if (slide.HasValue)
			{
				return slide.Value.Index;
			}

			Logger.Log("Slide find error", "Could not find slide for PageKey");
			// int.MaxValue marks a missing slide and is larger than any real index.
			return int.MaxValue;
		}

		public string GetName(PageKey pageKey)
		{
			Maybe<ISlide> slide = _nativeFinder.FindSlide(pageKey);

			if (slide.HasValue)
			{
				// The name adds one to Index: a slide with Index 0 is named "Slide 1".
				return $"{string.Format("Slide {0}", slide.Value.Index + 1)}";
			}

			Logger.Log("Slide find error", "Could not find slide for PageKey");
			return "Unknown slide";
		}
	}
}
