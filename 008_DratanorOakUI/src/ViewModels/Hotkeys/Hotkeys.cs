/*
 * Models a hotkey sequence panel with a fixed set of alignment keys. HotkeyInfoVM holds one key
 * with its label and tooltip, HotkeyGroupVM names a list of such keys, and HotkeyModifierVM adds a
 * checked flag to one key. HotkeySequenceController builds the align sequence, two groups, two
 * modifiers and two commands, and hands them all to one HotkeySequenceVM. The controller's
 * sequence collection is shared with that view model, so each entry the commands add shows up in
 * HotkeySequenceVM.Sequence through the collection's change notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.Hotkeys
{
    public sealed class HotkeyGroupVM
    {
        #region Constructors

        public HotkeyGroupVM(string name, ObservableCollection<HotkeyInfoVM> hotkeys)
        {
            // Both arguments are required. The collection is kept by reference, so later additions
            // made by its owner appear here.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Hotkeys = hotkeys ?? throw new ArgumentNullException(nameof(hotkeys));
        }

        #endregion

        #region Properties

        public ObservableCollection<HotkeyInfoVM> Hotkeys { get; }

        public string Name { get; }

        #endregion
    }

    public sealed class HotkeyInfoVM
    {
        #region Constructors

        public HotkeyInfoVM(Key key, string label, string tooltip)
        {
            Key = key;
            // Label and tooltip must not be null, while the key is a value type and needs no
            // check.
            Label = label ?? throw new ArgumentNullException(nameof(label));
            Tooltip = tooltip ?? throw new ArgumentNullException(nameof(tooltip));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Example: Key.L gives "L", so the shown text is the enum name of the key.
        /// </summary>
        public string DisplayName => Key.ToString();

        public Key Key { get; }

        public string Label { get; }

        public string Tooltip { get; }
        #endregion
    }

    public sealed class HotkeyModifierVM : ViewModelBase
    {
        #region Fields

        private bool _isChecked;

        #endregion

        #region Constructors

        public HotkeyModifierVM(HotkeyInfoVM info, bool isChecked)
        {
            Info = info ?? throw new ArgumentNullException(nameof(info));
            _isChecked = isChecked;
        }

        #endregion

        #region Properties

        public HotkeyInfoVM Info { get; }

        /// <summary>
        /// IsChecked is the one value here that can change after construction. Setting it goes
        /// through SetAndNotifyPropertyChanged so that bound controls follow.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set => SetAndNotifyPropertyChanged(ref _isChecked, value);
        }

        #endregion
    }

    public sealed class HotkeySequenceController
    {
        #region Fields

        private readonly ObservableCollection<HotkeyGroupVM> _groups;
        private readonly ICommand _keyCommand;
        private readonly ICommand _modifierKeyCommand;
        private readonly ObservableCollection<HotkeyModifierVM> _modifiers;
        /// <summary>
        /// This collection is shared with the view model built below, and both commands append to
        /// it.
        /// </summary>
        private readonly ObservableCollection<HotkeyInfoVM> _sequence;

        #endregion

        #region Constructors

        public HotkeySequenceController()
        {
            // The sequence starts with one entry, A for Align.
            _sequence = new ObservableCollection<HotkeyInfoVM>
            {
                new HotkeyInfoVM(Key.A, "Align", "Change alignment")
            };

            _groups = new ObservableCollection<HotkeyGroupVM>
            {
                new HotkeyGroupVM("Horizontal", new ObservableCollection<HotkeyInfoVM>
                {
                    new HotkeyInfoVM(Key.L, "Left", "Align to left edge"),
                    new HotkeyInfoVM(Key.C, "Center", "Align to center point"),
                    new HotkeyInfoVM(Key.R, "Right", "Align to right edge")
                }),
                new HotkeyGroupVM("Vertical", new ObservableCollection<HotkeyInfoVM>
                {
                    new HotkeyInfoVM(Key.T, "Top", "Align to top edge"),
                    new HotkeyInfoVM(Key.M, "Middle", "Align to middle point"),
                    new HotkeyInfoVM(Key.B, "Bottom", "Align to bottom edge")
                })
            };

            // Both modifiers start unchecked.
            _modifiers = new ObservableCollection<HotkeyModifierVM>
            {
                new HotkeyModifierVM(new HotkeyInfoVM(Key.P, "To page", "Align to page"), false),
                new HotkeyModifierVM(new HotkeyInfoVM(Key.K, "To key object", "Align to key object"), false)
            };
            // Each execution appends a new L entry labelled Left. The action takes no parameter,
            // so the added entry is the same every time.
            _keyCommand = new RelayCommand(() =>
            {
                _sequence.Add(new HotkeyInfoVM(Key.L, "Left", "Align to left edge"));
                return;
            });
            // Each execution appends a new P entry labelled To page, the same entry every time,
            // whichever modifier is involved.
            _modifierKeyCommand = new RelayCommand(() =>
            {
                _sequence.Add(new HotkeyInfoVM(Key.P, "To page", "Align to page"));
                return;
            });
            // The view model receives these same collection instances, not copies, so the commands
            // above change what it exposes.
            ViewModel = new HotkeySequenceVM("Align", _sequence, _groups, _modifiers, _keyCommand, _modifierKeyCommand);
        }

        #endregion

        #region Properties

        public HotkeySequenceVM ViewModel { get; }

        #endregion
    }

    public sealed class HotkeySequenceVM : ViewModelBase
    {
        #region Fields

        private string _name;

        #endregion

        #region Constructors

        public HotkeySequenceVM(string name, ObservableCollection<HotkeyInfoVM> sequence,
            ObservableCollection<HotkeyGroupVM> groups, ObservableCollection<HotkeyModifierVM> modifiers,
            ICommand keyCommand, ICommand modifierKeyCommand)
        {
            // Every argument is checked for null and throws ArgumentNullException naming the
            // argument.
            _name = name ?? throw new ArgumentNullException(nameof(name));

            Sequence = sequence ?? throw new ArgumentNullException(nameof(sequence));
            Groups = groups ?? throw new ArgumentNullException(nameof(groups));
            Modifiers = modifiers ?? throw new ArgumentNullException(nameof(modifiers));

            KeyCommand = keyCommand ?? throw new ArgumentNullException(nameof(keyCommand));
            ModifierKeyCommand = modifierKeyCommand ?? throw new ArgumentNullException(nameof(modifierKeyCommand));
        }

        #endregion

        #region Properties

        public ObservableCollection<HotkeyGroupVM> Groups { get; }

        public ICommand KeyCommand { get; }

        public ICommand ModifierKeyCommand { get; }

        public ObservableCollection<HotkeyModifierVM> Modifiers { get; }

        /// <summary>
        /// Name is the only property here that raises a change notification when set. The
        /// collections are get-only, but their contents can still change.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetAndNotifyPropertyChanged(ref _name, value);
        }

        public ObservableCollection<HotkeyInfoVM> Sequence { get; }

        #endregion
    }
}
