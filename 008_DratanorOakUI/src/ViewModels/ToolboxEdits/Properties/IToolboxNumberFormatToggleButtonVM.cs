/*
 * Disposable number format toggle button set with a value source and context, without the page
 * object key the preset selector also takes.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IToolboxNumberFormatToggleButtonVM : IDisposable, IInjectableViewModel, IViewable
    {
        void Set(IToolboxNumberFormatValueSource source, ToolboxNumberFormatContext context);
        ToolboxNumberFormatContext Context { get; }
    }
}
