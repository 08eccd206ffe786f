/*
 * Streams toggle control states from the source and accepts boolean values from the target.
 */
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
   public interface IToolboxToggleSource
   {
      IObservable<IToolboxToggleControlState> StateChangedFromSource { get; }
      void ChangeStateFromTarget(bool value);
   }
}
