using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    /// <summary>
    /// The error a data connection group shows, if any, and whether the user can point it to the
    /// source file again.
    /// </summary>
    public sealed class DataConnectionErrorState : ViewModelBase
    {
        private bool _canLocateFile;
        private bool _hasError;
        private string _message = string.Empty;

        public bool CanLocateFile
        {
            get => _canLocateFile;
            private set => SetAndNotifyPropertyChanged(ref _canLocateFile, value);
        }

        public bool HasError
        {
            get => _hasError;
            private set => SetAndNotifyPropertyChanged(ref _hasError, value);
        }

        public string Message
        {
            get => _message;
            private set => SetAndNotifyPropertyChanged(ref _message, value);
        }

        public void SetErrorState(string message, bool hasError, bool canLocateFile)
        {
            Message = message ?? string.Empty;
            HasError = hasError;
            CanLocateFile = canLocateFile;
        }

        public void SetNoErrorState() => SetErrorState(string.Empty, false, false);
    }
}
