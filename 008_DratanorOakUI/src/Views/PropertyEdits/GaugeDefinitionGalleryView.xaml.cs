/*
 * Runs a gauge-definition dropdown with a button, a popup and a "Closed"/"Open" flag kept in the
 * button's Tag. Clicks open the popup only while the flag reads "Closed". The view model's
 * ClosePopupCommand, set on load, closes the popup. After each close, the flag is reset with a
 * short delay.
 */
namespace Dratanor.Oak.UI.Views.PropertyEdits
{
    using Dratanor.Library.Commands;
    using Dratanor.Events;
    using Dratanor.Oak.UI.ViewModels.PropertyEdits;
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for GaugeDefinitionGalleryView.xaml
    /// </summary>
    public partial class GaugeDefinitionGalleryView : UserControl
    {
        #region Private Data Members

        private EventListener _listener;
        private GaugeDefinitionGalleryVM _vm;

        #endregion Private Data Members

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GaugeDefinitionGalleryView"/> class.
        /// </summary>
        public GaugeDefinitionGalleryView()
        {
            InitializeComponent();
            // The first click must find "Closed", or the popup never opens.
            PART_DropdownButton.Tag = "Closed";
            this.Loaded += OnLoaded;
        }

        #endregion Public Constructors

        #region Private Methods

        private void OnCloseCommand()
        {
            PART_Popup.IsOpen = false;
        }

        private void OnDropdownButtonClick(object sender, RoutedEventArgs e)
        {
            // Any Tag value other than "Closed" makes the click do nothing, including "Open".
            if (Equals(PART_DropdownButton.Tag, "Closed")) 
                OnOpenCommand();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A null DataContext passes the cast and leaves the command unset, but a DataContext
            // of any other type throws here.
            _vm = (GaugeDefinitionGalleryVM)DataContext;
            if (_vm != null)
                _vm.ClosePopupCommand = new RelayCommand(OnCloseCommand);

            if (PART_Popup != null)
            {
                _listener.SubscribeWeak(new NativeEvent<object>(
                    subscribe: pe => PART_Popup.Closed += pe,
                    unsubscribe: pe => PART_Popup.Closed -= pe),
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
            Task.Run(async () =>
            {
                // The 50 ms wait keeps Tag at "Open" just after the popup closes, so a click in
                // that gap does not reopen it.
                await Task.Delay(50);
                // The Tag write is sent to the control's dispatcher because the delay runs on a
                // thread-pool thread.
                await Dispatcher.BeginInvoke(new Action(() =>
                {
                    PART_DropdownButton.Tag = "Closed";

                }));
            });
        }

        #endregion Private Methods
    }
}
