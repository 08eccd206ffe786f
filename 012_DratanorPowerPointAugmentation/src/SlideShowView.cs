/*
 * View that View.GetView falls back to when view selection throws. It holds only the panes that
 * were already parsed.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Represents the slide show view.
    /// </summary>
    internal sealed class SlideShowView : View
	{
        #region Constructors

        public SlideShowView( ImmutableArray<IPaneInternal> panes, IPaneInternal activePane )
		: base(panes, activePane)
		{
		}

        #endregion Constructors
    }
}
