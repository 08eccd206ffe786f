namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using System.Windows.Input;
    using Dratanor.Library.Commands;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.Positioning;
    using Dratanor.WebApi.Models;

    /// <summary>
    /// The trial prompt a <see cref="TrialPromptUIOperation"/> asks for, in the
    /// <see cref="TrialPromptViewState"/> of its trial: personal, business admin or business member,
    /// running, expiring soon (three days left or fewer) or expired. The user keeps the trial or
    /// upgrades, or downgrades to a reader licence after the downgrade is explained; the first
    /// answer is the operation's result, and closing the prompt unanswered closes the operation.
    /// </summary>
    public sealed class TrialPromptDialogVM : ViewModelBase, IViewable
    {
        private const int c_expiresSoonDays = 3;

        private readonly TrialPromptUIOperation _operation;
        private bool _answered;
        private TrialPromptViewState _state;

        public TrialPromptDialogVM(TrialPromptUIOperation operation)
        {
            _operation = operation ?? throw new ArgumentNullException(nameof(operation));
            _state = StateOf(operation);

            Upgrade = new RelayCommand(() => Answer(_operation.Upgrade));
            Downgrade = new RelayCommand(() => State = TrialPromptViewState.ExplainDowngrade);
            ConfirmDowngrade = new RelayCommand(() => Answer(_operation.Downgrade));
            Close = new RelayCommand(() => Answer(_operation.Close));
        }

        /// <summary>
        /// The administrator a business member asks for a licence; null for other trials.
        /// </summary>
        public string AdminEmail => (_operation.Information as BusinessTrialMemberLicenseUnitInformation)?.AdminEmail;

        public ICommand Close { get; }

        public ICommand ConfirmDowngrade { get; }

        public int DaysLeft => Math.Max(_operation.DaysLeft, 0);

        public ICommand Downgrade { get; }

        /// <summary>
        /// True once the prompt has its answer; the window closes then.
        /// </summary>
        public bool IsAnswered => _answered;

        public TrialPromptViewState State
        {
            get => _state;
            private set => SetAndNotifyPropertyChanged(ref _state, value);
        }

        public ICommand Upgrade { get; }

        /// <summary>
        /// Closes the operation unless the user has answered it.
        /// </summary>
        public void CloseUnanswered() => Answer(_operation.Close);

        private static TrialPromptViewState StateOf(TrialPromptUIOperation operation)
        {
            var expired = operation.DaysLeft <= 0;
            var expiresSoon = operation.DaysLeft <= c_expiresSoonDays;
            return operation.Information switch
            {
                BusinessTrialAdminLicenseUnitInformation => expired ? TrialPromptViewState.BusinessAdminExpired
                    : expiresSoon ? TrialPromptViewState.BusinessAdminExpiresSoon : TrialPromptViewState.BusinessAdmin,
                BusinessTrialMemberLicenseUnitInformation => expired ? TrialPromptViewState.BusinessMemberExpired
                    : expiresSoon ? TrialPromptViewState.BusinessMemberExpiresSoon : TrialPromptViewState.BusinessMember,
                _ => expired ? TrialPromptViewState.PersonalExpired
                    : expiresSoon ? TrialPromptViewState.PersonalExpiresSoon : TrialPromptViewState.Personal,
            };
        }

        private void Answer(Action answer)
        {
            if (_answered)
            {
                return;
            }

            _answered = true;
            answer();
            OnPropertyChanged(nameof(IsAnswered));
        }
    }
}
