/*
 * Border color link: state arrives as an observable from the source, and changes from the target
 * are passed in through ChangeStateFromTarget.
 */
using Dratanor.Oak.Core.Theming;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
    public interface IToolboxBorderColorSource
    {
        IObservable<IToolboxColorControlState> StateChangedFromSource { get; }
        void ChangeStateFromTarget(IColorPointer value);
    }
}
