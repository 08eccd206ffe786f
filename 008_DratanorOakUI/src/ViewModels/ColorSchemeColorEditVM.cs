/*
 * Editor row for one color in a color scheme: it holds the selected color and the color groups
 * offered for picking, and raises ColorRemove, with this row as sender, when RemoveCommand runs.
 */
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.UI.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Dratanor.Oak.UI.ViewModels
{
    public class ColorSchemeColorEditVM : ViewModelBase
    {
        private EventSource<ColorSchemeColorEditVM, EventArgs> _colorRemove;

        private Color _selectedColor;

        public List<IColorGroup> ColorGroups { get; }

        public IEvent<ColorSchemeColorEditVM, EventArgs> ColorRemove => _colorRemove.Get();

        public System.Windows.Input.ICommand RemoveCommand { get; }

        public Color SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            set
            {
                if (value != _selectedColor)
                {
                    _selectedColor = value;
                }
            }
        }

        public ColorSchemeColorEditVM(Color selectedColor, List<IColorGroup> colorGroups)
        {
            _selectedColor = selectedColor;
            // The groups are required; passing null throws at construction.
            ColorGroups = colorGroups ?? throw new ArgumentNullException("colorGroups");
            RemoveCommand = new RelayCommand(delegate
            {
                // The sender is this row, so a handler can tell which color entry asked to be
                // removed.
                _colorRemove.Raise(this, EventArgs.Empty);
            });
        }
    }
}
