/*
 * Disposable view model for indenting selected Gantt activities, with increase and decrease
 * commands each paired with an enabled flag.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Services;
using System;
using System.Collections.Immutable;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IGanttActivityIndentationLevelPropertyVM : IInjectableViewModel, IViewable,IDisposable
    {
        /// <summary>
        /// Takes the activity keys as an immutable array before the page object key, the reverse of
        /// the separator toggle's Set.
        /// </summary>
        void Set(ImmutableArray<StructureDimensionKey> activityKeys, PageObjectKey pageObjectKey);

        ICommand DecreaseCommand { get; }
        bool DecreaseIsEnabled { get; }
        ICommand IncreaseCommand { get; }
        bool IncreaseIsEnabled { get; }
    }
}
