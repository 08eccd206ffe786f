/*
 * Push takes an icon key and GetIcons returns definitions. Changed emits payload-free Unit
 * signals, so subscribers re-read through GetIcons.
 */
namespace Dratanor.Oak.Core.OptionProviders;

using System;
using System.Collections.Generic;
using System.Reactive;

public interface IRecentIconCollection
{
    int Count { get; }
    int MaxCount { get; }

    IReadOnlyList<IconDefinition> GetIcons();
    void Push(IconKey key);
    IObservable<Unit> Changed { get; }
}
