/*
 * Disposable, viewable filter reference exposing preview begin and end commands, a primary and an
 * optional secondary UI command, and a validity flag.
 */
using Dratanor.Library.MVVM;
using Dratanor.UI.Interfaces;
using System;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface IFilterReferenceVM : IViewable, IDisposable
    {     
        ICommand PreviewBeginCommand { get; }
        ICommand PreviewEndCommand { get; }

        IUICommand PrimaryCommand { get; }
        IUICommand SecondaryCommand { get; }

        bool HasSecondaryCommand { get; }
        bool IsValid { get; }
    }

}
