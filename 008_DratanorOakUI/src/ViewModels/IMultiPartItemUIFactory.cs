/*
 * Supplies the UI for items of a multi-part collection: caption text runs, a value preview, a
 * deferred editor factory, and a new item built from the current immutable list; items must be
 * IDataEquatable.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.MVVM;
using System;
using System.Collections.Immutable;
using System.Windows.Documents;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface IMultiPartItemUIFactory<TValue> where TValue : IDataEquatable<TValue>
    {
        Run[] CreateCaption(TValue item);
        IViewable CreateValuePreview(TValue item);
        Func<IViewable> CreateEditorFactory(TValue item);
        TValue CreateNewItem(ImmutableList<TValue> currentCollection);
    }
}
