/*
 * A disposable selection state for a page object that exposes IsSelected.
 */
using System;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface IPageObjectSelectionState : IDisposable
    {
        bool IsSelected { get; }
    }
}
