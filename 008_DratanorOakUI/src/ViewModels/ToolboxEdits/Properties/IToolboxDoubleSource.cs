/*
 * Streams double control states from the source and accepts double values from the target.
 */
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
   public interface IToolboxDoubleSource
   {
      IObservable<IToolboxDoubleControlState> StateChangedFromSource { get; }
      void ChangeStateFromTarget(double value);
   }
}
