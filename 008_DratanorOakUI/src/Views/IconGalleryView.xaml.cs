/*
 * Each time the control becomes visible and its data context is an IconGalleryVM with AutoFocus
 * set, a pool-thread task puts focus on the search box.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// Interaction logic for IconGalleryView.xaml
    /// </summary>
    public partial class IconGalleryView : UserControl
    {
        public IconGalleryView()
        {
            InitializeComponent();
            IsVisibleChanged += OnIsVisibleChanged;
        }

        private async Task DelayedFocus()
        {
            // Task.Run calls this off the UI thread, so Focus is marshalled through the control's
            // dispatcher.
            Dispatcher.Invoke(() => SearchBox.Focus());
        }
        
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (IsVisible)
            {
                var vm = DataContext as IconGalleryVM;
                if (vm != null && vm.AutoFocus)
                    Task.Run(DelayedFocus);
            }
        }
    }
}
