/*
 * Backs an About dialog that shows the running version and the license holder's name, email and
 * expiry, and runs the check-for-updates and update flows. The constructor checks its three
 * dependencies, sets the button state from whether a version check is already running elsewhere,
 * wires two async commands and then fills the static fields through Initialize. OnCheckVersion
 * awaits the software manager's check and passes the package to NotifyCheckResult. That method and
 * SetFailedCheckVersionState are public, so a caller that started the check can report its success
 * or failure into this view model. OnUpdate downloads and applies the package held in _package and
 * then raises RequestClose through OnClose.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Dratanor.Events;
using Dratanor.Licensing;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Versioning;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.WebApi.Exceptions;



namespace Dratanor.Oak.UI.ViewModels
{
	public class AboutGruntVM : ViewModelBase, ICloseRequester
	{
		/// <summary>
		/// Each button has an idle label and a busy label, and the code swaps between them while an
		/// operation is in flight.
		/// </summary>
		private const string c_activeCheckVersionButtonText = "Check for updates";
		private const string c_inactiveCheckVersionButtonText = "Checking...";
		private const string c_checkVersionFailedMessage = "Version check failed - please try again later";
		private const string c_checkVersionConnectionFailedMessage = "Version check failed - please check your Internet connection";

		private const string c_activeUpdateButtonText = "Update";
		private const string c_inactiveUpdateButtonText = "Downloading...";

		private readonly IEnvironment _environment;
		private readonly ILicenseManager _licenseManager;
		private readonly SoftwareManager _softwareManager;
		private string _checkButtontext;
		private bool _checkUpdatesButtonEnabled;
		private bool _checkVersionButtonVisible;
		private string _checkVersionFailedMessage;
		private bool _checkVersionFailed;
		private string _company;
		private Version _currentVersion;
		private Guid _downloadRequestId;
		private string _emailAddress;
		private bool _initialCheckRunning;
		private string _name;
		private string _newVersion;
		private SoftwareService.CheckVersionPackage _package;
		private EventSource<ICloseRequester, EventArgs> _requestClose;
		private bool _updateAvailable;
		private bool _updateButtonEnabled;
		private string _updateButtonText;
		private bool _upToDate;
		private string _validUntil;
		private Guid _versionCheckId;
		private string _version;

		public AboutGruntVM(
			IEnvironment environment,
			ILicenseManager licenseManager,
			SoftwareManager softwareManager,
			bool versionCheckRunning)
		{
			if (licenseManager == null)
				throw new ArgumentNullException(nameof(licenseManager));

			this._licenseManager = licenseManager;

			if (environment == null)
				throw new ArgumentNullException(nameof(environment));

			this._environment = environment;

			if (softwareManager == null)
				throw new ArgumentNullException(nameof(softwareManager));

			this._softwareManager = softwareManager;
			// When a check is already running (versionCheckRunning true), the check button is
			// hidden and disabled so a second check cannot start. NotifyCheckResult or
			// SetFailedCheckVersionState later ends that state.
			this.InitialCheckRunning = versionCheckRunning;

			this.CheckVersionButtonVisible = !versionCheckRunning;
			this.CheckVersionButtonEnabled = !versionCheckRunning;
			this.CheckVersionButtonText = c_activeCheckVersionButtonText;
			this.CheckVersionFailedMessage = c_checkVersionFailedMessage;

			this.UpdateButtonText = c_activeUpdateButtonText;
			// The update button stays disabled until NotifyCheckResult sees a version newer than
			// the current one.
			this.UpdateButtonEnabled = false;

			// Both commands ignore the two arguments the AsyncCommand delegate receives and simply
			// await the matching handler.
			this.Update = new AsyncCommand(
				(_, __) => this.OnUpdate(), true);

			this.CheckVersion = new AsyncCommand(
				(_, __) => this.OnCheckVersion(), true);

			// Runs last because it reads _licenseManager and _environment, which are assigned
			// above.
			this.Initialize();
		}

		public bool CheckVersionButtonEnabled
		{
			get { return this._checkUpdatesButtonEnabled; }
			set { this.SetAndNotifyPropertyChanged(ref this._checkUpdatesButtonEnabled, value); }
		}

		public string CheckVersionButtonText
		{
			get { return this._checkButtontext; }
			set { this.SetAndNotifyPropertyChanged(ref this._checkButtontext, value); }
		}

		public bool CheckVersionButtonVisible
		{
			get { return this._checkVersionButtonVisible; }
			set { this.SetAndNotifyPropertyChanged(ref this._checkVersionButtonVisible, value); }
		}

		public string CheckVersionFailedMessage
		{
			get { return this._checkVersionFailedMessage; }
			set { this.SetAndNotifyPropertyChanged(ref this._checkVersionFailedMessage, value); }
		}

		public bool CheckVersionFailed
		{
			get { return this._checkVersionFailed; }
			set { this.SetAndNotifyPropertyChanged(ref this._checkVersionFailed, value); }
		}

		public ICommand CheckVersion { get; }

		public string Company
		{
			get { return this._company; }
			set { this.SetAndNotifyPropertyChanged(ref this._company, value); }
		}

		public string EmailAddress
		{
			get { return this._emailAddress; }
			set { this.SetAndNotifyPropertyChanged(ref this._emailAddress, value); }
		}

		public bool InitialCheckRunning
		{
			get { return this._initialCheckRunning; }
			set { this.SetAndNotifyPropertyChanged(ref this._initialCheckRunning, value); }
		}

		public string Name
		{
			get { return this._name; }
			set { this.SetAndNotifyPropertyChanged(ref this._name, value); }
		}
		public bool UpdateAvailable
		{
			get { return this._updateAvailable; }
			set { this.SetAndNotifyPropertyChanged(ref this._updateAvailable, value); }
		}

		public bool UpdateButtonEnabled
		{
			get { return this._updateButtonEnabled; }
			set { this.SetAndNotifyPropertyChanged(ref this._updateButtonEnabled, value); }
		}

		public string UpdateButtonText
		{
			get { return this._updateButtonText; }
			set { this.SetAndNotifyPropertyChanged(ref this._updateButtonText, value); }
		}

		public ICommand Update { get; }

		public bool UpToDate
		{
			get { return this._upToDate; }
			set { this.SetAndNotifyPropertyChanged(ref this._upToDate, value); }
		}

		public string ValidUntil
		{
			get { return this._validUntil; }
			set { this.SetAndNotifyPropertyChanged(ref this._validUntil, value); }
		}

		public string VersionAvailable
		{
			get { return this._newVersion; }
			set { this.SetAndNotifyPropertyChanged(ref this._newVersion, value); }
		}

		public string Version
		{
			get { return this._version; }
			set { this.SetAndNotifyPropertyChanged(ref this._version, value); }
		}

		public IEvent<ICloseRequester, EventArgs> RequestClose
		{
			get { return this._requestClose.Get(); }
		}

		private void Initialize()
		{
			var licenseIdentity = this._licenseManager.Identity;
			var license = this._licenseManager.License;

			// Kept as the baseline that NotifyCheckResult compares incoming versions against.
			this._currentVersion = this._environment.GetCurrentVersion();
			this.Version = this._currentVersion.ToString();

			// With no license identity, the null-conditional leaves Name and EmailAddress null
			// rather than throwing.
			this.Name = licenseIdentity?.Name;
			this.EmailAddress = licenseIdentity?.Email;
			this.Company = "Personal";

			// A missing license shows the text "No license" in place of an expiry string.
			this.ValidUntil =
				license?.GetValidUntilString() ??
					"No license";

			this.UpdateAvailable = false;
			this.UpToDate = false;
			this.CheckVersionFailed = false;
			this.VersionAvailable = "";
		}

		private async Task OnCheckVersion()
		{
			// The button is disabled and relabelled before the await, so repeated clicks cannot
			// start parallel checks. The failure flag from an earlier attempt is also cleared.
			this.CheckVersionButtonEnabled = false;
			this.CheckVersionButtonText = c_inactiveCheckVersionButtonText;
			this.CheckVersionFailed = false;

			try
			{
				var versionPackage =
					await this._softwareManager
						.CheckVersionAsync();

				// For a worked example, see NotifyCheckResult.
				this.NotifyCheckResult(versionPackage);
			}
			catch (CheckVersionException e) when (e.InnerException is ServerConnectionException)
			{
				// The exception filter picks connection failures out by their inner exception and
				// gives them the more specific message. Other CheckVersionException cases reach
				// the next catch and keep whatever message is currently set. Any other exception
				// type leaves the method after the finally block runs.
				this.CheckVersionFailed = true;
				this.CheckVersionFailedMessage = c_checkVersionConnectionFailedMessage;
			}
			catch (CheckVersionException)
			{
				this.CheckVersionFailed = true;
			}
			finally
			{
				// Runs on success and on every failure, so the button always returns to its usable
				// state.
				this.CheckVersionButtonEnabled = true;
				this.CheckVersionButtonText = c_activeCheckVersionButtonText;
			}
		}

		private async Task OnUpdate()
		{
			// With no package to download, the view returns to the plain check-for-updates state
			// without calling the software manager.
			if (this._package == null)
			{
				this.UpdateButtonEnabled = false;
				this.UpdateAvailable = false;
				this.CheckVersionButtonText = c_activeCheckVersionButtonText;
				this.UpdateButtonText = c_activeUpdateButtonText;
				this.CheckVersionButtonVisible = true;
				this.CheckVersionButtonEnabled = true;
				this.CheckVersionFailed = false;

				return;
			}

			this.UpdateButtonEnabled = true;
			this.UpdateButtonText = c_inactiveUpdateButtonText;

			try
			{
				var response =
					await this._softwareManager
						.DownloadAsync(new DownloadRequest(this._package));

				// The update is applied only after the download has completed, and the dialog is
				// then asked to close.
				this._softwareManager.Update(response);
				this.OnClose();
			}
			catch (DownloadException)
			{
				// A failed download leaves the dialog open.
				this.UpdateButtonEnabled = false;
				this.UpdateButtonText = c_activeCheckVersionButtonText;
			}
			catch
			{
				// Any other exception resets the buttons and closes the dialog. The bare throw
				// then rethrows the same exception with its stack trace intact.
				this.UpdateButtonEnabled = false;
				this.CheckVersionButtonText = c_activeCheckVersionButtonText;
				this.UpdateButtonText = c_activeUpdateButtonText;
				this.CheckVersionButtonVisible = true;
				this.CheckVersionButtonEnabled = true;
				this.CheckVersionFailed = false;
				this.OnClose();
				throw;
			}
		}

		/// <summary>
		/// The package must not be null. Both outcomes clear InitialCheckRunning and hide the check
		/// button. Example: if the current version is 1.2.0 and NewVersion is 1.3.0, CompareTo
		/// returns a positive value, so VersionAvailable becomes "1.3.0" and the update button is
		/// enabled. If NewVersion is 1.2.0 or has no value, UpToDate is set instead.
		/// </summary>
		public void NotifyCheckResult(SoftwareService.CheckVersionPackage versionPackage)
		{
			var package = versionPackage ?? throw new ArgumentNullException(nameof(versionPackage));

			this.InitialCheckRunning = false;
			this.CheckVersionButtonVisible = false;

			if (package.NewVersion.HasValue && package.NewVersion.Value.CompareTo(this._currentVersion) > 0)
			{
				this.UpdateButtonEnabled = true;
				this.UpdateAvailable = true;
				this.VersionAvailable = package.NewVersion.Value.ToString();
			}
			else
			{
				this.UpdateAvailable = false;
				this.UpdateButtonEnabled = false;
				this.UpToDate = true;
			}
		}

		/// <summary>
		/// Raises RequestClose with empty arguments and always returns true.
		/// </summary>
		public bool OnClose()
		{
			this._requestClose.Raise(this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Counterpart of NotifyCheckResult for a failed external check: it re-shows and enables
		/// the check button so the user can retry. Because e.InnerException is read, e must not be
		/// null. The message changes only for connection failures.
		/// </summary>
		public void SetFailedCheckVersionState(CheckVersionException e)
		{
			this.InitialCheckRunning = false;
			this.CheckVersionButtonVisible = true;
			this.CheckVersionButtonEnabled = true;
			this.CheckVersionFailed = true;

			if (e.InnerException is ServerConnectionException)
				this.CheckVersionFailedMessage = c_checkVersionConnectionFailedMessage;
		}
	}
}
