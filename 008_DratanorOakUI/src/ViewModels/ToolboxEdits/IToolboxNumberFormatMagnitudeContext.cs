/*
 * Defines a toolbox editor contract for MagnitudeOption values, with property-change notification
 * and an immutable array of options.
 */
using Dratanor.Oak.Core.OptionProviders;
using System.Collections.Immutable;
using System.ComponentModel;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
   public interface IToolboxNumberFormatMagnitudeContext
      :
      IToolboxEditorContext<MagnitudeOption>,
      IToolboxControlState,
      INotifyPropertyChanged
   {
      ImmutableArray<MagnitudeOption> Options { get; }
   }
}
