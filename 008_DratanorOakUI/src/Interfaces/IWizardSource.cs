/*
 * A wizard definition: metadata, one factory function for each page, a ShowButtons flag, and a
 * MoveToNextPage event.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Events;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IWizardSource
    {
        IUIMetaData MetaData { get; }
        ImmutableArray<Func<IWizardPage>> PageFactories { get; }
        bool ShowButtons { get; }

        IEvent<IWizardSource, EventArgs> MoveToNextPage { get; }
    }
}
