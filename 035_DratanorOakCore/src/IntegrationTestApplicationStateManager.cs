/*
 * Supplies a fixed, already running application state with a valid license, read once from the
 * GruntLicense environment variable when the manager is constructed. The value "tools", in any
 * letter case, selects the Tools installer variant with the tools capability set. Any other value,
 * or no variable at all, selects the Pro variant with the standard set. State never changes
 * afterwards. CheckVersion, Load and Trigger do nothing, and each of the other twelve commands
 * throws.
 */
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.Oak.Core
{
	public sealed class IntegrationTestApplicationStateManager : IApplicationStateManager
	{
		private EventSource<IApplicationStateManager, StateChangedEventArgs<ApplicationState>> _stateChanged;

		/// <summary>
		/// Used for the Pro variant; unlike the tools set it includes Properties, Calculations and
		/// UserGuide but not Advanced or DesktopTools.
		/// </summary>
		const LicenseCapability c_standardCapabilitites = LicenseCapability.Basic
														| LicenseCapability.SaveAndCopy
														| LicenseCapability.Properties
														| LicenseCapability.Calculations
														| LicenseCapability.UserGuide;

		/// <summary>
		/// Used for the Tools variant; it adds Advanced and DesktopTools and drops Properties,
		/// Calculations and UserGuide.
		/// </summary>
		const LicenseCapability c_toolsCapabilitites = LicenseCapability.Basic
														| LicenseCapability.SaveAndCopy
														| LicenseCapability.Advanced
														| LicenseCapability.DesktopTools;

		public IntegrationTestApplicationStateManager()
		{
			// Computed once here, so changing GruntLicense after construction has no effect on
			// State.
			State = GetApplicationState();
		}

		static ApplicationState GetApplicationState()
		{
			// An unset variable yields null through the null-conditional call, and null falls to
			// the default branch; lowering the case lets "Tools" or "TOOLS" match "tools".
			var grunt = System.Environment.GetEnvironmentVariable("GruntLicense")?.ToLowerInvariant();

			switch (grunt)
			{
				// Writing default before the "tools" label does not change matching: a C# switch
				// still tests every case label before falling back to default.
				default:
					return new ApplicationState(
						ApplicationStateProgress.Running,
						"",
						VersionState.Create(DebugEnvironment.DebugVersion, ArchitectureType.X86, BuildConstants.AppReleaseTrack, InstallerVariant.Pro, false),
						new LicenseState(
							new UserAccount("developer@devteam.example", Foundation.Maybe<string>.Empty, Foundation.Maybe<string>.Empty),
							new LicenseUnitState(1L, c_standardCapabilitites, "", new PersonalFreeLicenseUnitInformation(new DateTime(1L, DateTimeKind.Utc), ""), LicenseValidationState.Valid),
							false),
						UserGuideState.Empty,
						ApplicationUiState.Empty);

				case "tools":
					return new ApplicationState(
						ApplicationStateProgress.Running,
						"",
						VersionState.Create(DebugEnvironment.DebugVersion, ArchitectureType.X86, BuildConstants.AppReleaseTrack, InstallerVariant.Tools, false),
						new LicenseState(
							new UserAccount("developer@devteam.example", Foundation.Maybe<string>.Empty, Foundation.Maybe<string>.Empty),
							new LicenseUnitState(1L, c_toolsCapabilitites, "", new PersonalToolsLicenseUnitInformation(true), LicenseValidationState.Valid),
							false),
						UserGuideState.Empty,
						ApplicationUiState.Empty);
			}
		}

		public IEvent<IApplicationStateManager, StateChangedEventArgs<ApplicationState>> StateChanged => _stateChanged.Get();

		public ApplicationState State { get; }

		public void Cancel() { throw new NotImplementedException(); }
		public void CheckLicense() { throw new NotImplementedException(); }
		public void CheckVersion() { }
		/// <summary>
		/// Throws NotSupportedException rather than the NotImplementedException the other commands
		/// use.
		/// </summary>
		public void Clear() { throw new NotSupportedException("Developer license cannot be cleared"); }
		public void CloseView() { throw new NotImplementedException(); }
		public void Load() { }
		public void RegisterAccountWithLicense(string inputFirstName, string inputLastName) { throw new NotImplementedException(); }
		public void RequestAutoLogin(string emailAddress) { throw new NotImplementedException(); }
		public void ResendAutoLogin() { throw new NotImplementedException(); }
		public void SetReleaseTrack(ReleaseTrackType value) { throw new NotImplementedException(); }
		public void ShowUpdateDialog() { throw new NotImplementedException(); }
		public void StartTrial() { throw new NotImplementedException(); }
		public void Trigger(ActionMetricTrigger actionMetricTrigger, DateTime timestamp) { }
		public void UpdateFingerprint() { throw new NotImplementedException(); }
		public void UpdateVersion() { throw new NotImplementedException(); }
	}
}
