/*
 * View returned for ViewPrintPreview windows. It adds no behavior beyond the pane list and active
 * pane handling of View.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    internal class PrintPreviewView : View, IPrintPreviewView
    {
        #region Constructors

        public PrintPreviewView( ImmutableArray<IPaneInternal> panes, IPaneInternal activePane )
        : base( panes, activePane )
        {
        }

        #endregion Constructors
    }
}
