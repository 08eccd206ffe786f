/*
 * Defines the contexts behind toolbox controls for colors, doubles, generic values, horizontal
 * alignment, decimal counts, thickness and toggles, all built on IToolboxControlState, which pairs
 * a ToolboxControlState with a StateChanged event. Each context holds a current value and offers
 * MarkAs methods that set the state to Invalid, Mixed, Normal or Overridden, all but MarkAsInvalid
 * taking the value to show. All but the horizontal alignment context can also take a whole state
 * from the source, through SetStateFromSource or, for the generic context, SetState with an
 * origin.
 */
using Dratanor.Events;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.EventArguments;
using System.ComponentModel;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public interface IToolboxColorControlContext : IToolboxControlState, INotifyPropertyChanged
    {
        IColorPointer ColorPointer { get; set; }

        void MarkAsInvalid();
        void MarkAsMixed(IColorPointer color);
        void MarkAsNormal(IColorPointer color);
        void MarkAsOverridden(IColorPointer color);
        void SetStateFromSource(IToolboxColorControlState state);
    }

    /// <summary>
    /// Shared base: the current state plus an event carrying PropertyStateChangedEventArgs for
    /// state changes.
    /// </summary>
    public interface IToolboxControlState
    {
        ToolboxControlState State { get; }
        IEvent<IToolboxControlState, PropertyStateChangedEventArgs> StateChanged { get; }
    }

    public interface IToolboxDoubleControlContext : IToolboxControlState, INotifyPropertyChanged
    {
        double Value { get; set; }

        void MarkAsInvalid();
        void MarkAsMixed(double value);
        void MarkAsNormal(double value);
        void MarkAsOverridden(double value);
        void SetStateFromSource(IToolboxDoubleControlState state);
    }

    /// <summary>
    /// Generic form of the value contexts; the decimal and thickness contexts below build on it
    /// with int and double.
    /// </summary>
    public interface IToolboxEditorContext<T> : IToolboxControlState, INotifyPropertyChanged
    {
        T Value { get; set; }
        void MarkAsInvalid();
        void MarkAsMixed(T value);
        void MarkAsNormal(T value);
        void MarkAsOverridden(T value);
        /// <summary>
        /// Unlike SetStateFromSource on the other contexts, this also takes a StateChangedOrigin.
        /// </summary>
        void SetState(IToolboxEditorState<T> newState, StateChangedOrigin origin);
    }

    /// <summary>
    /// Offers no SetStateFromSource counterpart; its state methods are the four MarkAs calls.
    /// </summary>
    public interface IToolboxHorizontalAlignmentControlContext : IToolboxControlState, INotifyPropertyChanged
    {
        Dratanor.Elements.Primitives.HorizontalAlignment Alignment { get; set; }

        void MarkAsInvalid();
        void MarkAsMixed(Dratanor.Elements.Primitives.HorizontalAlignment alignment);
        void MarkAsNormal(Dratanor.Elements.Primitives.HorizontalAlignment alignment);
        void MarkAsOverridden(Dratanor.Elements.Primitives.HorizontalAlignment alignment);
    }

    /// <summary>
    /// Adds increase and decrease commands to an int-valued context.
    /// </summary>
    public interface IToolboxNumberFormatDecimalContext : IToolboxEditorContext<int>, IToolboxControlState, INotifyPropertyChanged
    {
        System.Windows.Input.ICommand DecreaseCommand { get; }
        System.Windows.Input.ICommand IncreaseCommand { get; }
    }

    /// <summary>
    /// Adds an immutable array of thickness options to a double-valued context.
    /// </summary>
    public interface IToolboxThicknessContext : IToolboxEditorContext<double>, IToolboxControlState, INotifyPropertyChanged
    {
        System.Collections.Immutable.ImmutableArray<Dratanor.Oak.Core.OptionProviders.ThicknessOption> Options { get; }
    }

    public interface IToolboxToggleControlContext : IToolboxControlState, INotifyPropertyChanged
    {
        bool IsChecked { get; set; }

        void MarkAsInvalid();
        void MarkAsMixed(bool isChecked);
        void MarkAsNormal(bool isChecked);
        void MarkAsOverridden(bool isChecked);
        void SetStateFromSource(IToolboxToggleControlState state);
    }
    /// <summary>
    /// Values reported by every context in this file through IToolboxControlState.State; the MarkAs
    /// methods cover all but Changed.
    /// </summary>
    public enum ToolboxControlState
    {
        Normal,
        Mixed,
        Overridden,
        Invalid,
        /// <summary>
        /// Set by the user and not yet reported back by the source.
        /// </summary>
        Changed
    }
}
