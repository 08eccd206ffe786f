/*
 * Holds an ordered list of panel view models with one selected panel, and records whether each
 * change of selection moved forward or backward through that list so a view can choose which way
 * to slide. PanelVM pairs a header string with content, and GetByHeader finds panels by that
 * header.
 */
using Dratanor.Library.MVVM;
using Dratanor.UI.WpfControls;
using System.Collections.ObjectModel;

namespace Dratanor.Oak.UI.ViewModels;

public class PanelGroupVM : ViewModelBase
{
    private Direction _direction;
    private int _currentIndex = -1;
    private IViewModel _selectedPanel;

    /// <summary>
    /// Returns the first PanelVM whose Header equals the given string, skipping entries of other
    /// types and those with a null header. It returns null when nothing matches, including when the
    /// argument is null.
    /// </summary>
    public PanelVM GetByHeader(string header)
    {
        foreach (var panel in Panels)
        {
            if (panel is PanelVM pvm)
            {
                if (pvm.Header != null)
                {
                    if (pvm.Header.Equals(header)) return pvm;
                }
            }
        }

        return null;
    }

    public Direction Direction
    {
        get => _direction;
        private set => SetAndNotifyPropertyChanged(ref _direction, value);
    }

    public ObservableCollection<IViewModel> Panels { get; } = new ObservableCollection<IViewModel>();

    public IViewModel SelectedPanel
    {
        get => _selectedPanel;
        set
        {
            if (SelectedPanel == value)
                return ;

            var currentSelectedIndex = Panels.IndexOf(_selectedPanel);
            // _currentIndex is taken from the old selection whenever it is -1, which holds before
            // the first change and after selecting a value not in Panels. For example, a first
            // selection of index 0 compares 0 with -1 and gives Forward.
            if (_currentIndex == -1)
                _currentIndex = currentSelectedIndex;

            int selectedIndex = Panels.IndexOf(value);
            // Moving to a higher index slides Forward and otherwise Backward; for example, going
            // from 0 to 2 gives Forward. A value that is not in Panels has index -1 and so gives
            // Backward.
            Direction = selectedIndex > _currentIndex ? Direction.Forward : Direction.Backward;
            _currentIndex = selectedIndex;
            // Direction is set first, so its change notification fires before SelectedPanel's and
            // listeners already see the new direction.
            SetAndNotifyPropertyChanged(ref _selectedPanel, value);
        }
    }
}

public class PanelVM : ViewModelBase
{
    private IViewModel _content;
    private string _header;

    public IViewModel Content
    {
        get => _content;
        set => SetAndNotifyPropertyChanged(ref _content, value);
    }

    public string Header
    {
        get => _header;
        set => SetAndNotifyPropertyChanged(ref _header, value);
    }
}
