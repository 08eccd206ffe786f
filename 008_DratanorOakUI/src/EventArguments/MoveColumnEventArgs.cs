/*
 * Routed event data for moving a column from one index to another. It is paired with a matching
 * handler delegate.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.EventArguments
{
    public class MoveColumnEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The two indices are stored exactly as given, with no range or ordering check.
        /// </summary>
        public MoveColumnEventArgs(RoutedEvent routedEvent, object source, int from, int to) : base(routedEvent, source)
        {
            From = from;
            To = to;
        }

        public int From { get; }

        public int To { get; }
    }

    public delegate void MoveColumnEventHandler(object sender, MoveColumnEventArgs e);
}
