using System;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// The task pane of a window's overlay; the overlay disposes it with itself.
    /// </summary>
    public sealed class BasicTaskpaneVM : ViewModelBase, IInjectableViewModel, IDisposable
    {
        public void Dispose()
        {
        }
    }
}
