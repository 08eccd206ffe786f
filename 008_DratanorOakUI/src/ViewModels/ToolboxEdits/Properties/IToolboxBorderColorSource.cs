/*
 * Streams color control state changes from the source as an observable and accepts an
 * IColorPointer coming back from the target.
 */
using Dratanor.Oak.Core.Theming;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
   public interface IToolboxBorderColorSource
   {
      IObservable<IToolboxColorControlState> StateChangedFromSource { get; }
      void ChangeStateFromTarget(IColorPointer value);
   }
}
