/*
 * Code-behind for a font list view. On Loaded it keeps the FontGalleryVM data context and gives it
 * a refresh command. That command selects the row the view model reports and scrolls it into view.
 * After Loaded, each time the control becomes visible with AutoFocus set, focus goes to the search
 * box through the dispatcher.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Library.Commands;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// Interaction logic for FontGalleryView.xaml
    /// </summary>
    public partial class FontGalleryView : UserControl
    {
        private FontGalleryVM _vm;
        public FontGalleryView()
        {
            InitializeComponent();
            Loaded += FontGalleryView_Loaded;
            IsVisibleChanged += OnIsVisibleChanged;
        }
        
        private async Task DelayedFocus()
        {
            Dispatcher.Invoke(() => SearchBox.Focus());
        }

        private void FontGalleryView_Loaded(object sender, RoutedEventArgs e)
        {
            // The direct cast throws if DataContext is another type. A null context leaves _vm
            // null, so no command is set and visibility changes do nothing.
            _vm = (FontGalleryVM) DataContext;
            if (_vm != null)
            {
                _vm.RefreshScrollCommand = new RelayCommand(OnRefreshScroll);
            }
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (IsVisible && _vm != null && _vm.AutoFocus)
                Task.Run(DelayedFocus);
        }

        private void OnRefreshScroll()
        {
            if (_vm != null)
            {
                // Item2 is used as a list index: for example, 3 selects and scrolls to the fourth
                // row.
                var pos = _vm.GetSelected().Item2;
                FontListView.SelectedIndex = pos;
                FontListView.ScrollIntoView(FontListView.SelectedItem);
            }    
        }
    }
}
