/*
 * Event arguments exposing the object passed at construction as OriginalSource, unchecked for
 * null.
 */
namespace Dratanor.Library.Events.EventArguments;

public class RelayEventArgs<TSource>(TSource originalSource) : EventArgs
{
    public TSource OriginalSource { get; } = originalSource;
}
