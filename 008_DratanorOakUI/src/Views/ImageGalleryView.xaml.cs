/*
 * Code-behind for an image gallery. On becoming visible, it focuses the search box through the
 * dispatcher when the data context is a FlagGalleryVM with AutoFocus set. On template application,
 * it fills the items control from an ImageGalleryVM's Images.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Views
{
    public partial class ImageGalleryView : UserControl
    {
        public ImageGalleryView()
        {
            InitializeComponent();
            IsVisibleChanged += OnIsVisibleChanged;
        }

        private async Task DelayedFocus()
        {
            Dispatcher.Invoke(() => SearchBox.Focus());
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (IsVisible)
            {
                var vm = DataContext as FlagGalleryVM;
                if (vm != null && vm.AutoFocus)
                    Task.Run(DelayedFocus);
            }
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the context is not an ImageGalleryVM when the template is applied, ItemsSource is
            // left as it was.
            var vm = DataContext as ImageGalleryVM;
            if (vm != null)
            {
                _itemsControl.ItemsSource = vm.Images;
            }
        }
    }
}
