/*
 * Code-behind for a flag gallery control. Each time the control becomes visible and its data
 * context is a FlagGalleryVM with AutoFocus set, a pool-thread task moves focus to the search box.
 * When the template is applied, the items control is filled from the view model's Flags.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// Interaction logic for FlagGalleryView.xaml
    /// </summary>
    public partial class FlagGalleryView : UserControl
    {

        public FlagGalleryView()
        {
            InitializeComponent();
            IsVisibleChanged += OnIsVisibleChanged;
        }

        private async Task DelayedFocus()
        {
            // The method runs on a pool thread through Task.Run, so Focus must be sent to the UI
            // thread; Invoke waits until it has run.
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
            // If DataContext is not yet a FlagGalleryVM at this point, ItemsSource is left unset.
            var vm = DataContext as FlagGalleryVM;
            if (vm != null)
            {
                _itemsControl.ItemsSource = vm.Flags;
            }
        }
    }
}
