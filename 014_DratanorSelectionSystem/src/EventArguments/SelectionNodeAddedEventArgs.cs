/*
 * Event data for a node that was added or removed, as two parallel classes. Unlike
 * SelectionAddedEventArgs they do not check for null, and only the constructor or the class itself
 * can set Selection.
 */
using System;
namespace Dratanor.SelectionSystem.EventArguments
{
    public class SelectionNodeAddedEventArgs : EventArgs
    {
        public ISelectionNode Selection { get; private set; }

        public SelectionNodeAddedEventArgs(ISelectionNode selection)
        {
            Selection = selection;
        }
    }
    
    public class SelectionNodeRemovedEventArgs : EventArgs
    {
        public ISelectionNode Selection { get; private set; }

        public SelectionNodeRemovedEventArgs(ISelectionNode selection)
        {
            Selection = selection;
        }
    }
}
