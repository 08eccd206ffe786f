/*
 * Exposes a marker-kind choice as a list of selectable options for a property editor and reports
 * user selections to a caller-supplied callback. Both factory methods end in the private
 * constructor, which copies the options and preselects the one matching the initial value. User
 * changes go through the SelectedOption setter, which fires the callback, while UpdateValue pushes
 * an outside value in without firing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class MarkerKindPropertyEditVM : ViewModelBase, IPropertyEditVM<MarkerKind?>
    {
        private readonly Action<MarkerKind?> _stateChangedCallback;
        private ItemOption _selectedOption;

        public static MarkerKindPropertyEditVM Create(MarkerKind selectedValue,
            Action<MarkerKind?> stateChangedCallback)
        {
            // Default choices: "No marker" takes the two-argument ItemOption constructor, so it
            // gets AbstractIcons.None and ShowMarker is false.
            var itemOptions = new List<ItemOption>
            {
                new ItemOption(MarkerKind.None, "No marker"),
                new ItemOption(MarkerKind.Circle, "Circle", AbstractIcons.Circle),
                new ItemOption(MarkerKind.Square, "Square", AbstractIcons.Square),
                new ItemOption(MarkerKind.Triangle, "Triangle", AbstractIcons.Triangle)
            };
            return new MarkerKindPropertyEditVM(selectedValue, itemOptions, stateChangedCallback);
        }

        public static MarkerKindPropertyEditVM Create(MarkerKind selectedValue,
            Action<MarkerKind?> stateChangedCallback, IEnumerable<ItemOption> itemOptions)
        {
            return new MarkerKindPropertyEditVM(selectedValue, itemOptions, stateChangedCallback);
        }

        private MarkerKindPropertyEditVM(MarkerKind? selectedValue, IEnumerable<ItemOption> itemOptions,
            Action<MarkerKind?> stateChangedCallback)
        {
            _stateChangedCallback = stateChangedCallback;
            Options = itemOptions.ToList();
            // Writes the backing field directly, so building the view model neither invokes the
            // callback nor raises PropertyChanged.
            SetSelectedOption(selectedValue);
        }

        public List<ItemOption> Options { get; }

        public ItemOption SelectedOption
        {
            get => _selectedOption;
            set
            {
                // The callback runs only when SetAndNotifyPropertyChanged reports a change, and it
                // receives null when the selection is set to null.
                var hasChanged = SetAndNotifyPropertyChanged(ref _selectedOption, value);
                if (hasChanged)
                    _stateChangedCallback(value?.Value);
            }
        }

        public System.Windows.Input.ICommand SetValueCommand { get; set; }

        private void SetSelectedOption(MarkerKind? value)
        {
            // FirstOrDefault returns null when no option has a matching Value, for example when
            // value is null, which leaves nothing selected.
            _selectedOption = Options.Where(x => x.Value == value).FirstOrDefault();
        }

        public sealed class ItemOption
        {
            public ItemOption(MarkerKind value, string caption) : this(value, caption,
                AbstractIcons.None)
            {
            }

            public ItemOption(MarkerKind value, string caption, AbstractIcons marker)
            {
                Value = value;
                Caption = caption;
                Marker = marker;
                ShowMarker = marker != AbstractIcons.None;
            }

            public string Caption { get; }
            public AbstractIcons Marker { get; }
            public bool ShowMarker { get; }

            public MarkerKind Value { get; }

            /// <summary>
            /// Options compare and hash by Value alone, so two options with the same MarkerKind but
            /// different captions or icons count as equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is ItemOption item))
                    return false;

                return Value.Equals(item.Value);
            }

            public override int GetHashCode()
            {
                return Value.GetHashCode();
            }
        }

        /// <summary>
        /// Moves the selection and raises PropertyChanged for the binding, but unlike the setter it
        /// never invokes the state-changed callback.
        /// </summary>
        public void UpdateValue(MarkerKind? value)
        {
            SetSelectedOption(value);
            OnPropertyChanged(nameof(SelectedOption));
        }
    }
}
