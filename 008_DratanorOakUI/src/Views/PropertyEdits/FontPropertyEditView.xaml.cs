/*
 * Drives a font dropdown where a button opens a popup and a view-model command closes it. The
 * button's Tag holds "Closed" or "Open" as the popup state: OnOpenCommand sets "Open", and
 * OnPopupClosed sets "Closed" again after a short delay. OnLoaded gives the close command to the
 * view model taken from DataContext.
 */
namespace Dratanor.Oak.UI.Views.PropertyEdits
{
    using Dratanor.Events;
    using Dratanor.Library.Commands;
    using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Interaction logic for FontPropertyEditView.xaml
    /// </summary>
    public partial class FontPropertyEditView : UserControl
    {
        #region Private Data Members

        private EventListener _listener;
        private ToolboxTypefaceEditVM _viewModel;

        #endregion Private Data Members

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FontPropertyEditView"/> class.
        /// </summary>
        public FontPropertyEditView()
        {
            InitializeComponent();
            // Starts in the only state where OnDropdownButtonClick opens the popup.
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
            // This compares the string values, so a Tag of "Open" makes the click do nothing.
            if (Equals(PART_DropdownButton.Tag, "Closed"))
                OnOpenCommand();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A direct cast: a null DataContext skips the command, but a DataContext of another
            // type throws.
            _viewModel = (ToolboxTypefaceEditVM)DataContext;
            if (_viewModel != null)
                _viewModel.ClosePopupCommand = new RelayCommand(OnCloseCommand);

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
            if (_viewModel != null)
                _viewModel.FontGalleryVM.Filter = string.Empty;
        }

        private void OnPopupClosed(object sender, EventArgs args)
        {
            Task.Run(async () =>
            {
                // Tag stays "Open" for 50 ms after the popup closes, so a button click in that
                // window is ignored instead of reopening the popup.
                await Task.Delay(50);
                // Tag belongs to a UI element, so the change is sent back to its dispatcher from
                // the thread-pool task.
                await Dispatcher.BeginInvoke(new Action(() =>
                {
                    PART_DropdownButton.Tag = "Closed";

                }));
            });
        }

        #endregion Private Methods
    }
}
