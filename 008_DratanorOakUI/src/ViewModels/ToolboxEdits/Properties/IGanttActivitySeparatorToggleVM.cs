/*
 * Disposable toggle view model for separators on selected Gantt activities of a page object,
 * exposing whether it is enabled.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Services;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IGanttActivitySeparatorToggleVM : IInjectableViewModel, IViewable,IDisposable
    {
        void Set(PageObjectKey pageObjectKey, ImmutableArray<StructureDimensionKey> selectedActivityKeys);

        bool IsEnabled { get; }
    }
}
