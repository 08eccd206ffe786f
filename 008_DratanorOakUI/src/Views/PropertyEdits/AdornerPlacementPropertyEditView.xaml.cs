/*
 * Drives the editor's dropdown popup, using the button's Tag string, "Closed" or "Open", as its
 * open state. A click opens the popup only while Tag is "Closed"; the view model gets a command
 * that closes it, and the popup's Closed event resets Tag after a short delay.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.Views.PropertyEdits
{
    /// <summary>
    /// Interaction logic for AdornerPlacementPropertyEditView.xaml
    /// </summary>
    public partial class AdornerPlacementPropertyEditView : UserControl
    {
        private EventListener _listener;
        private AdornerPlacementPropertyEditVM _vm;

        public AdornerPlacementPropertyEditView()
        {
            InitializeComponent();
            PART_DropdownButton.Tag = "Closed";
            this.Loaded += OnLoaded;
        }

        private void OnCloseCommand()
        {
            PART_Popup.IsOpen = false;
        }

        private void OnDropdownButtonClick(object sender, RoutedEventArgs e)
        {
            if (Equals(PART_DropdownButton.Tag, "Closed"))
                OnOpenCommand();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Direct cast: a null DataContext is skipped below, but one of another type throws.
            _vm = (AdornerPlacementPropertyEditVM)DataContext;

            if (_vm is not null)
            {
                _vm.ClosePopupCommand = new RelayCommand(OnCloseCommand);
            }

            if (PART_Popup is not null)
            {
                _listener.SubscribeWeak(
                new NativeEvent<Object>(
                    pe => PART_Popup.Closed += pe,
                    pe => PART_Popup.Closed -= pe),
                OnPopupClosed);
            }
        }

        private void OnOpenCommand()
        {
            PART_Popup.IsOpen = true;
            PART_DropdownButton.Tag = "Open";
        }

        private void OnPopupClosed(object sender, EventArgs args)
        {
            _ = Task.Run(async () =>
            {
                // The wait keeps Tag at "Open" briefly after closing, so a button click in that
                // window is ignored rather than reopening the popup.
                await Task.Delay(50);
                // Back on the UI thread, since Task.Run moved this work off it.
                await Dispatcher.BeginInvoke(new Action(() =>
                {
                    PART_DropdownButton.Tag = "Closed";
                }));
            });
        }
    }
}
