/*
 * Disposable number format preset selector, set with a page object key, a number format value
 * source and a context, and exposing that context.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IToolboxNumberFormatPresetSelectorVM : IDisposable, IInjectableViewModel, IViewable
    {
        void Set(PageObjectKey pageObjectKey, IToolboxNumberFormatValueSource source, ToolboxNumberFormatContext context);
        ToolboxNumberFormatContext Context { get; }
    }
}
