/*
 * Event arguments for a list item and its index. A null item throws ArgumentNullException, but the
 * index is stored without any range check.
 */
namespace Dratanor.Library.Events.EventArguments;

public class ListItemInsertedEventArgs<T>(T listItem, int index) : EventArgs where T : class
{
    public int Index { get; private set; } = index;
    public T ListItem { get; private set; } = listItem ?? throw new ArgumentNullException(nameof(listItem));
}
