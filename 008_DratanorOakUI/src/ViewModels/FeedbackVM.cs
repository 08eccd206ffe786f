namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Dratanor.Events;
    using Dratanor.Library.Asynchronous;
    using Dratanor.Library.Commands;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Enums;
    using Dratanor.Oak.Core.Environment;
    using Dratanor.Oak.UI.Interfaces;
    using Dratanor.WebApi;
    using Dratanor.WebApi.Exceptions;
    using Dratanor.WebApi.Models;

    /// <summary>
    /// The feedback form (FeedbackDVM shows it at design time): a smile, a frown or a bug, chosen
    /// from the button that opened the form and changeable there, with a comment, sent through the
    /// web API's feedback call with the user's e-mail address and the running version. While it is
    /// sent the form is busy; once sent it is done and asks to close; a send that fails can be tried again.
    /// </summary>
    public sealed class FeedbackVM : ViewModelBase, IViewable, ICloseRequester
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IEnvironment _environment;
        private readonly IWebApiClient _webApiClient;
        private string _comment = string.Empty;
        private bool _hasFailed;
        private bool _isBugSelected;
        private bool _isDone;
        private bool _isFrowneySelected;
        private bool _isSending;
        private bool _isSmileySelected;
        private EventSource<ICloseRequester, EventArgs> _requestClose;

        public FeedbackVM(FeedbackType feedbackType, IWebApiClient webApiClient, IApplicationStateManager applicationStateManager,
            IEnvironment environment)
        {
            _webApiClient = webApiClient ?? throw new ArgumentNullException(nameof(webApiClient));
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
            _environment = environment ?? throw new ArgumentNullException(nameof(environment));

            // The improve-product and smile buttons open a smile, the report-bug and contact-support
            // buttons a bug.
            switch (feedbackType)
            {
                case FeedbackType.Frown:
                    _isFrowneySelected = true;
                    break;
                case FeedbackType.BugReport:
                case FeedbackType.ReportBug:
                    _isBugSelected = true;
                    break;
                default:
                    _isSmileySelected = true;
                    break;
            }

            SendFeedbackCommand = new RelayCommand(() => SendAsync().Forget(), () => !IsSending && !IsDone);
        }

        public string Comment
        {
            get => _comment;
            set => SetAndNotifyPropertyChanged(ref _comment, value ?? string.Empty);
        }

        public bool HasFailed
        {
            get => _hasFailed;
            private set => SetAndNotifyPropertyChanged(ref _hasFailed, value);
        }

        public bool IsBugSelected
        {
            get => _isBugSelected;
            set => Select(ref _isBugSelected, value);
        }

        public bool IsDone
        {
            get => _isDone;
            private set => SetAndNotifyPropertyChanged(ref _isDone, value);
        }

        public bool IsFrowneySelected
        {
            get => _isFrowneySelected;
            set => Select(ref _isFrowneySelected, value);
        }

        public bool IsSending
        {
            get => _isSending;
            private set => SetAndNotifyPropertyChanged(ref _isSending, value);
        }

        public bool IsSmileySelected
        {
            get => _isSmileySelected;
            set => Select(ref _isSmileySelected, value);
        }

        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

        public ICommand SendFeedbackCommand { get; }

        /// <summary>
        /// The type the feedback is sent with: the names of the three choices.
        /// </summary>
        public string FeedbackTypeName => IsBugSelected ? "Bug" : IsFrowneySelected ? "Frowny" : "Smiley";

        /// <summary>
        /// Sends the feedback once; a refused or unreachable server leaves the form ready to send
        /// again.
        /// </summary>
        public async Task SendAsync()
        {
            if (IsSending || IsDone)
            {
                return;
            }

            IsSending = true;
            HasFailed = false;
            try
            {
                await _webApiClient.SendFeedback(new Feedback(FeedbackTypeName, Comment), _applicationStateManager.GetEmailAddress(),
                    _environment.GetCurrentVersion().ToReleaseVersion());
                IsDone = true;
                _requestClose.Raise(this, EventArgs.Empty);
            }
            catch (Exception e) when (e is ServerConnectionException or ResponseErrorException)
            {
                HasFailed = true;
            }
            finally
            {
                IsSending = false;
            }
        }

        /// <summary>
        /// The three choices exclude each other, as radio buttons do.
        /// </summary>
        private void Select(ref bool field, bool value)
        {
            if (value)
            {
                _isSmileySelected = _isFrowneySelected = _isBugSelected = false;
            }

            field = value;
            OnPropertyChanged(nameof(IsSmileySelected));
            OnPropertyChanged(nameof(IsFrowneySelected));
            OnPropertyChanged(nameof(IsBugSelected));
        }
    }
}
