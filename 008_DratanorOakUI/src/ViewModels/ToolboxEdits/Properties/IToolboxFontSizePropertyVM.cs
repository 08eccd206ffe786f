/*
 * Disposable font size property exposing a double-valued control context, connected through Set to
 * an IToolboxDoubleSource.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IToolboxFontSizePropertyVM : IDisposable, IInjectableViewModel, IViewable
    {
        IToolboxDoubleControlContext Context { get; }
        void Set(IToolboxDoubleSource source);
    }
}
