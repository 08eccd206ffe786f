/*
 * A document window within a session. It tracks an active page key and a set of selected page
 * keys, each with a setter and a change event. It also owns a selection pipeline and raises a
 * focus request event.
 */
namespace Dratanor.Oak.Core
{
    using Dratanor.Events;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes.Selection;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;

    public interface IWindow
    {
        /// <summary>
        /// PageKey? allows for no active page, and SetActivePage accepts null as well.
        /// </summary>
        PageKey? ActivePageKey { get; }

        ImmutableHashSet<PageKey> SelectedPageKeys { get; }

        Dratanor.Library.Serializable.References.Key Key { get; }

        ISelectionPipeline SelectionPipeline { get; }

        ISession Session { get; }

        IEvent<IWindow, Dratanor.Library.Events.EventArguments.DataEventArgs<PageKey?>> ActivePageChanged { get; }

        IEvent<IWindow, Dratanor.Library.Events.EventArguments.DataEventArgs<ImmutableHashSet<PageKey>>> SelectedPagesChanged { get; }

        IEvent<Window, EventArgs> FocusRequested { get; }

        void SetActivePage(PageKey? pageKey);

        void SetSelectedPages(IEnumerable<PageKey> pageKeys);
    }
}
