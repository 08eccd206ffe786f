/*
 * Gives the designer an IToolboxNumberFormatContext whose every member is inert. Nothing is
 * selected, the options list is empty, the commands are disabled, the state stays Normal and the
 * value is null. Every mark and state-setting method ignores its arguments, so the shown values
 * never change.
 */
using System.Collections.Immutable;
using System.Windows.Input;
using Dratanor.Data.NumberFormatting;
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

namespace Dratanor.Oak.UI.Design
{
  public class ToolboxNumberFormatButtonsEditDVM
  {
    private class ContextDummy : IToolboxNumberFormatContext
    {
      private EventSource<IToolboxControlState, PropertyStateChangedEventArgs> _stateChanged;

      /// <summary>
      /// Required by the interface but never raised here, since no value here changes.
      /// </summary>
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

      public bool IsDecimalSelected => false;

      public bool IsNumberSelected => false;

      public bool IsPercentSelected => false;

      public ImmutableArray<NumberFormatOptionVM> Options => ImmutableArray<NumberFormatOptionVM>.Empty;

      /// <summary>
      /// A new "General" option is built on each read, and assignments are discarded.
      /// </summary>
      public NumberFormatOptionVM SelectedOption { get => new NumberFormatOptionVM( "General", "General" ); set { } }

      public ICommand SetDecimalCommand => DisabledCommand.Instance;

      public ICommand SetNumberCommand => DisabledCommand.Instance;

      public ICommand SetPercentCommand => DisabledCommand.Instance;

      public ToolboxControlState State => ToolboxControlState.Normal;

      /// <summary>
      /// Reads always return null, and writes are dropped.
      /// </summary>
      public ICompositeNumberFormat Value { get => null; set { } }

      public IEvent<IToolboxControlState, PropertyStateChangedEventArgs> StateChanged => _stateChanged.Get();

      public void MarkAsInvalid()
      {
      }

      public void MarkAsMixed( ICompositeNumberFormat value )
      {
      }

      public void MarkAsNormal( ICompositeNumberFormat value )
      {
      }

      public void MarkAsOverridden( ICompositeNumberFormat value )
      {
      }

      public void SetState( IToolboxEditorState<ICompositeNumberFormat> newState, StateChangedOrigin origin )
      {
      }
    }

    /// <summary>
    /// Each instance of the outer class creates its own dummy context.
    /// </summary>
    public IToolboxNumberFormatContext Context { get; } = new ContextDummy();
  }
}
