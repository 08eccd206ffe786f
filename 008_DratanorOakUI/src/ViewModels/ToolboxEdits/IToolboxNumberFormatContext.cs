/*
 * Defines the view-model contract for a toolbox editor of ICompositeNumberFormat values, combining
 * the editor context, control state and property-change notification. It adds three read-only
 * selection flags and three commands, plus a settable SelectedOption alongside an immutable
 * Options array.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
   public interface IToolboxNumberFormatContext
      :
      IToolboxEditorContext<ICompositeNumberFormat>,
      IToolboxControlState,
      INotifyPropertyChanged
   {
      bool IsDecimalSelected { get; }
      bool IsNumberSelected { get; }
      bool IsPercentSelected { get; }
      NumberFormatOptionVM SelectedOption { get; set; }
      ImmutableArray<NumberFormatOptionVM> Options { get; }

      ICommand SetDecimalCommand { get; }
      ICommand SetNumberCommand { get; }
      ICommand SetPercentCommand { get; }
   }
}
