/*
 * Describes the ribbon as an immutable array of tabs, answers group visibility by id, and signals
 * through Invalidated with a payload-free Unit.
 */
namespace Dratanor.Office.Extensibility
{
    using System;
    using System.Collections.Immutable;
    using System.Reactive;

    using Dratanor.Office.Extensibility.Interfaces;

    public interface IRibbonStructure
    {
        IObservable<Unit> Invalidated { get;  }

        ImmutableArray<ITabsChild> Tabs { get; }

        bool GetGroupIsVisible(string id);
    }
}
