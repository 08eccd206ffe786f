/*
 * Tracks one top-level window's active page and selected pages within a session. The constructor
 * assigns a unique key, registers the window with the session's window list and then activates the
 * first page of the project's document. Changing the active page pushes an empty page selection
 * into the selection pipeline before ActivePageChanged fires. Changing the selected pages fires
 * SelectedPagesChanged only when the set really differs.
 */
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Library;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core;

/// <summary>
/// Holds information about the state of the current top level windows in an application
/// </summary>
public sealed class Window : IWindow, IDisposable
{
    #region Variables

    private EventSource<Window, DataEventArgs<PageKey?>> _activePageChanged;
    private EventSource<Window, DataEventArgs<ImmutableHashSet<PageKey>>> _selectedPagesChanged;
    private EventSource<Window, EventArgs> _focusRequested;

    #endregion


    #region Constructors

    public Window(ISession session, ISelectionPipeline selectionPipeline)
    {
        //must be first
        Key = Key.CreateUnique();

        Session = session ?? throw new ArgumentNullException(nameof(session));
        SelectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
        // The window is registered before any page is activated, so it is first seen in the list
        // with no active page.
        Session.Windows.AddWindow(this);

        // If the document has no pages, this is null, and SetActivePage(null) returns at once
        // because ActivePageKey is already null, so no selection is pushed and no event fires.
        var defaultPageKey = Session.Project.Document.Pages.FirstOrDefault()?.Key;
        SetActivePage(pageKey: defaultPageKey);
    }

    #endregion

    #region IWindow Members

    public PageKey? ActivePageKey { get; private set; }
    public ImmutableHashSet<PageKey> SelectedPageKeys { get; private set; } = ImmutableHashSet<PageKey>.Empty;

    public Key Key { get; }

    public ISelectionPipeline SelectionPipeline { get; }

    public ISession Session { get; }

    public IEvent<IWindow, DataEventArgs<PageKey?>> ActivePageChanged => _activePageChanged.Get();
    public IEvent<IWindow, DataEventArgs<ImmutableHashSet<PageKey>>> SelectedPagesChanged => _selectedPagesChanged.Get();

    public IEvent<Window, EventArgs> FocusRequested => _focusRequested.Get();

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
    } // Dispose

    #endregion

    public void SetActivePage(PageKey? pageKey)
    {
        var oldPageKey = ActivePageKey;
        if (oldPageKey == pageKey)
            return;

        this.ActivePageKey = pageKey;

        // The old page selection is cleared before listeners are told of the new page, so handlers
        // see an empty selection.
        SelectionPipeline.Push(PageSelection.Empty);
        _activePageChanged.Raise(this, new(ActivePageKey));
    }

    public void SetSelectedPages(IEnumerable<PageKey> pageKeys)
    {
        // Duplicates collapse here, and SetEquals ignores order, so passing {A, B} when {B, A} is
        // selected raises no event.
        var newKeys = pageKeys.ToImmutableHashSet();

        if (SelectedPageKeys.SetEquals(newKeys))
            return;

        SelectedPageKeys = newKeys;

        _selectedPagesChanged.Raise(this, new(SelectedPageKeys));
    }
}
