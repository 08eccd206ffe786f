/*
 * Drives a dropdown popup from a button, using the button's Tag as the only open/closed state. A
 * click opens the popup and sets the Tag to "Open". When the popup closes, the Tag goes back to
 * "Closed" after a short delay. The view model receives a command that closes the popup.
 */
namespace Dratanor.Oak.UI.Views.PropertyEdits
{
    using Dratanor.Events;
    using Dratanor.Library.Commands;
    using Dratanor.Oak.UI.ViewModels.PropertyEdits;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class PlotDefinitonPropertyEditView : UserControl
    {
        #region Construction

        public PlotDefinitonPropertyEditView()
        {
            InitializeComponent();
            // Starting as "Closed" lets the first click open the popup.
            PART_DropdownButton.Tag = "Closed";
            Loaded += OnLoaded;
        }

        #endregion

        #region Methods

        private void OnCloseCommand()
        {
            PART_Popup.IsOpen = false;
        }

        private void OnDropdownButtonClick(object sender, RoutedEventArgs e)
        {
            // Clicking while the Tag reads "Open" does nothing, so this button never closes the
            // popup itself.
            if (Object.Equals(PART_DropdownButton.Tag, "Closed"))
            {
                OnOpenCommand();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _vm = (PlotDefinitonPropertyEditVM)DataContext;

            if (_vm != null)
            {
                _vm.ClosePopupCommand = new RelayCommand(OnCloseCommand);
            }

            if (PART_Popup != null)
            {
                // Weak subscription to the popup's Closed event; the two lambdas attach and detach
                // the handler.
                _listener.SubscribeWeak<object, EventArgs>(
                    new NativeEvent<object>(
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
            // The Tag stays "Open" for about 50 ms after closing, so a click in that window won't
            // reopen the popup. The reset is marshalled back to the UI thread.
            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                await System.Threading.Tasks.Task.Delay(50);

                await Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    PART_DropdownButton.Tag = "Closed";
                }));
            });
        }

        #endregion

        #region Instance variables

        private EventListener _listener;
        private PlotDefinitonPropertyEditVM _vm;

        #endregion
    }
}
