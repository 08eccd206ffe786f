namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using System.Windows.Input;
    using Dratanor.Library.Commands;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.StateMachine.Models;

    /// <summary>
    /// The licence page of the settings screen. It shows the licence manager's state as a
    /// <see cref="LicenseViewState"/> and drives the manager's messages: an e-mail login
    /// (SetEmailAddressMessage), a resent login mail, a trial registration with the user's name
    /// (RegisterForTrialMessage), a licence check, a fingerprint update, and cancelling a login,
    /// which loads the stored licence again. Changing the e-mail address is the page's own state
    /// until a login starts. The page grants nothing: the licence is what the manager holds.
    /// </summary>
    public sealed class LicenseVM : ViewModelBase, IViewable, IDisposable
    {
        private readonly IApplicationStateManager _licenseManager;
        private readonly IDisposable _subscription;
        private string _emailAddress = string.Empty;
        private string _firstName = string.Empty;
        private bool _isChangingEmail;
        private string _lastName = string.Empty;
        private ILicenseState _licenseState;

        public LicenseVM(IApplicationStateManager licenseManager)
        {
            _licenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));

            Login = new RelayCommand(() => _licenseManager.RequestAutoLogin(EmailAddress.Trim()), () => !string.IsNullOrWhiteSpace(EmailAddress));
            ResendLogin = new RelayCommand(() => _licenseManager.ResendAutoLogin());
            RegisterForTrial = new RelayCommand(() => _licenseManager.RegisterAccountWithLicense(FirstName.Trim(), LastName.Trim()),
                () => !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName));
            CheckLicense = new RelayCommand(() => _licenseManager.CheckLicense());
            UpdateFingerprint = new RelayCommand(() => _licenseManager.UpdateFingerprint());
            ChangeEmail = new RelayCommand(() => IsChangingEmail = true);
            Cancel = new RelayCommand(OnCancel);

            _subscription = _licenseManager.StateChanged.Subscribe(state => OnLicenseStateChanged(state.LicenseState));
        }

        public ICommand Cancel { get; }

        public ICommand ChangeEmail { get; }

        public ICommand CheckLicense { get; }

        /// <summary>
        /// The address to log in with; it starts as the address the licence manager holds.
        /// </summary>
        public string EmailAddress
        {
            get => _emailAddress;
            set => SetAndNotifyPropertyChanged(ref _emailAddress, value ?? string.Empty);
        }

        public string FirstName
        {
            get => _firstName;
            set => SetAndNotifyPropertyChanged(ref _firstName, value ?? string.Empty);
        }

        public string LastName
        {
            get => _lastName;
            set => SetAndNotifyPropertyChanged(ref _lastName, value ?? string.Empty);
        }

        public ICommand Login { get; }

        public ICommand RegisterForTrial { get; }

        public ICommand ResendLogin { get; }

        public LicenseViewState State => _isChangingEmail ? LicenseViewState.ChangeEmail : ViewStateOf(_licenseState);

        public ICommand UpdateFingerprint { get; }

        private bool IsChangingEmail
        {
            set
            {
                _isChangingEmail = value;
                OnPropertyChanged(nameof(State));
            }
        }

        public void Dispose() => _subscription.Dispose();

        /// <summary>
        /// The page for each state of the licence manager. A state no page stands for (a licence
        /// not loaded yet, a failed login) shows the e-mail login as Unknown does.
        /// </summary>
        private static LicenseViewState ViewStateOf(ILicenseState licenseState) => licenseState switch
        {
            NoUserLicenseState => LicenseViewState.NoEmail,
            LoggingInUserLicenseState or SigningUpForTrialLicenseState or SigningUpForToolsLicenseState => LicenseViewState.RequestingEmailLogin,
            WaitingForAutoLoginLicenseState => LicenseViewState.WaitingForEmailConfirmation,
            RegisterForTrialLicenseState => LicenseViewState.RegisterForTrial,
            FingerprintMismatchLicenseState => LicenseViewState.DifferentFingerprint,
            LicenseState { LicenseUnitState: NoLicenseUnitState } => LicenseViewState.NoLicense,
            LicenseState { LicenseUnitState: LicenseUnitState unit } => unit.ValidationState switch
            {
                LicenseValidationState.Valid => LicenseViewState.ValidLicense,
                LicenseValidationState.Expired => LicenseViewState.ExpiredLicense,
                LicenseValidationState.OutOfDate => LicenseViewState.OutdatedLicense,
                // Validated against the clock as soon as it arrives.
                _ => LicenseViewState.CheckingForLicense,
            },
            LicenseState => LicenseViewState.CheckingForLicense,
            _ => LicenseViewState.Unknown,
        };

        private static string EmailAddressOf(ILicenseState licenseState) => licenseState switch
        {
            LicenseState state => state.Account?.Email,
            WaitingForAutoLoginLicenseState state => state.EmailAddress,
            RegisterForTrialLicenseState state => state.EmailAddress,
            SigningUpForTrialLicenseState state => state.EmailAddress,
            SigningUpForToolsLicenseState state => state.EmailAddress,
            FingerprintMismatchLicenseState state => state.EmailAddress,
            _ => null,
        };

        /// <summary>
        /// Leaves the change of address, or cancels a login under way.
        /// </summary>
        private void OnCancel()
        {
            if (_isChangingEmail)
            {
                IsChangingEmail = false;
                return;
            }

            _licenseManager.Cancel();
        }

        private void OnLicenseStateChanged(ILicenseState licenseState)
        {
            _licenseState = licenseState;

            // A login ends the change of address the page started; until then the address typed
            // stays.
            if (_isChangingEmail && licenseState is not LicenseState)
            {
                _isChangingEmail = false;
            }

            if (!_isChangingEmail && EmailAddressOf(licenseState) is { } emailAddress)
            {
                EmailAddress = emailAddress;
            }

            OnPropertyChanged(nameof(State));
        }
    }
}
