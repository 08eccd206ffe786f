#nullable enable

namespace Dratanor.Library.Collections;

public static class NotifyCollectionChangedEventArgsExtensions
{
    /// <summary>
    /// The same change, with its items typed as a base type.
    /// </summary>
    public static NotifyCollectionChangedEventArgs<TBase> CastUp<TDerived, TBase>(this NotifyCollectionChangedEventArgs<TDerived> args)
        where TDerived : TBase
        => new(args.Action,
            [.. args.NewItems.Cast<TBase>()], args.NewStartingIndex,
            [.. args.OldItems.Cast<TBase>()], args.OldStartingIndex);
}
