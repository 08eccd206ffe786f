/*
 * Routed event data for moving a row between two indices. It is paired with a matching handler
 * delegate.
 */
using System.Windows;

namespace Dratanor.Oak.UI.EventArguments
{
    public class MoveRowEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The indices are stored unchecked; callers decide their meaning and range.
        /// </summary>
        public MoveRowEventArgs(RoutedEvent routedEvent, object source, int from, int to) : base(routedEvent, source)
        {
            From = from;
            To = to;
        }

        public int From { get; }

        public int To { get; }
    }

    public delegate void MoveRowEventHandler(object sender, MoveRowEventArgs e);
}
