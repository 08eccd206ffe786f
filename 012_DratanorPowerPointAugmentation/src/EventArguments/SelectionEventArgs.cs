/*
 * Pairs a document window with its selection for selection events; neither value is checked for
 * null, so handlers should allow for either being null.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.EventArguments
{
    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(IDocumentWindow documentWindow, ISelection selection)
        {
            DocumentWindow = documentWindow;
            Selection = selection;
        }

        public IDocumentWindow DocumentWindow { get; }

        public ISelection Selection { get; }
    }
}
