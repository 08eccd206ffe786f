/*
 * Holds six bindable flags that mirror a BorderSwitch: the four outer edges plus the inner
 * horizontal and inner vertical lines. It turns a flag toggle into a new BorderSwitch that is sent
 * through SetValueCommand. The constructor and UpdateValue copy an incoming value into the flags.
 * ToggleVisibility flips one named flag and then sends the full set. SetSingleBorderVisible clears
 * all six flags before delegating to ToggleVisibility. Assigning a flag property directly only
 * notifies and sends nothing.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using System;
using System.Windows.Input;


namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class BorderPropertyEditVM : ViewModelBase, IPropertyEditVM<BorderSwitch>
    {
        private bool _east;
        private bool _innerHorizontal;
        private bool _innerVertical;
        private bool _north;
        private bool _south;
        /// <summary>
        /// The last BorderSwitch received from outside, which UpdateValue compares against. Toggles
        /// do not write it, so after a toggle it lags the flags until the owner passes the new
        /// value back in.
        /// </summary>
        private BorderSwitch _value;
        private bool _west;

        public BorderPropertyEditVM(BorderSwitch value)
        {
            _value = value;
            North = _value.North;
            East = _value.East;
            South = _value.South;
            West = _value.West;
            InnerHorizontal = _value.InnerHorizontal;
            InnerVertical = _value.InnerVertical;
        }

        public bool East
        {
            get { return _east; }
            set { SetAndNotifyPropertyChanged(ref _east, value); }
        }

        public bool InnerHorizontal
        {
            get { return _innerHorizontal; }
            set { SetAndNotifyPropertyChanged(ref _innerHorizontal, value); }
        }

        public bool InnerVertical
        {
            get { return _innerVertical; }
            set { SetAndNotifyPropertyChanged(ref _innerVertical, value); }
        }

        public bool North
        {
            get { return _north; }
            set { SetAndNotifyPropertyChanged(ref _north, value); }
        }

        /// <summary>
        /// A new command is built on every read of this property. Example: with North and East on,
        /// passing "South" clears both and then toggles South, leaving only South on. An
        /// unrecognised name throws only after every flag has already been cleared.
        /// </summary>
        public ICommand SetSingleBorderVisible => new RelayCommand<string>((i) =>
        {
            North = South = West = East = InnerHorizontal = InnerVertical = false;
            ToggleVisibility.Execute(i);
        });


        public ICommand SetValueCommand { get; set; }


        public bool South
        {
            get { return _south; }
            set { SetAndNotifyPropertyChanged(ref _south, value); }
        }

        /// <summary>
        /// The name must match one of the six strings exactly, case included. Any other string, or
        /// null, reaches the default branch.
        /// </summary>
        public ICommand ToggleVisibility => new RelayCommand<string>(i =>
        {
            switch (i)
            {
                case "West":
                    West = !West;
                    break;

                case "North":
                    North = !North;
                    break;

                case "East":
                    East = !East;
                    break;

                case "South":
                    South = !South;
                    break;

                case "InnerHorizontal":
                    InnerHorizontal = !InnerHorizontal;
                    break;

                case "InnerVertical":
                    InnerVertical = !InnerVertical;
                    break;

                default:
                    throw new NotSupportedException();
            }
            // The flag is flipped before this line, so the sent switch already carries the change.
            // Arguments go North, East, South, West, then InnerVertical before InnerHorizontal.
            // The flags still change when SetValueCommand is unassigned.
            SetValueCommand?.Execute(new BorderSwitch(North, East, South, West, InnerVertical, InnerHorizontal));
        });

        public bool West
        {
            get { return _west; }
            set { SetAndNotifyPropertyChanged(ref _west, value); }
        }

        /// <summary>
        /// An equal value returns early and touches no flag. Nothing here executes SetValueCommand,
        /// so refreshing from outside does not echo the value back.
        /// </summary>
        public void UpdateValue(BorderSwitch value)
        {
            if (_value.Equals(value))
            {
                return;
            }
            _value = value;
            North = _value.North;
            East = _value.East;
            South = _value.South;
            West = _value.West;
            InnerHorizontal = _value.InnerHorizontal;
            InnerVertical = _value.InnerVertical;
        }
    }
}
