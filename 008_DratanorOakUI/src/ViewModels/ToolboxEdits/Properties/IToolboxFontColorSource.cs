/*
 * Same shape as the border and fill color sources: observable color states out, an IColorPointer
 * from the target in.
 */
using Dratanor.Oak.Core.Theming;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
   public interface IToolboxFontColorSource
   {
      IObservable<IToolboxColorControlState> StateChangedFromSource { get; }
      void ChangeStateFromTarget(IColorPointer value);
   }
}
