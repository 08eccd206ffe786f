/*
 * Applies the result of loading stored license data, with optional update details, to the
 * application state. Update first runs UpdateVersion, which may show release notes after an update
 * or record a failed automatic update. It then passes that state to UpdateLicense, which acts only
 * while the license is still unloaded. UpdateLicense picks a no-user, fingerprint-mismatch or
 * loaded license state. For a loaded license, CreateLicenseUnit checks the stored signature before
 * it keeps the license unit. StateMachineEffect.Batch combines the two resulting effects.
 */
using System;
using System.Linq;
using Dratanor.Foundation;
using ILicenseVerification = Dratanor.Licensing.ILicenseVerification;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.Oak.Core.StateMachine.Views;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class LoadResultLicenseMessage : IApplicationMessage
    {
        public StoredLicenseData Data { get; }
        public Maybe<UpdateFailureDetails> UpdateFailure { get; }
        public Maybe<VersionUpdateMeta> UpdateMeta { get; }
        private readonly ILicenseVerification _licenseVerification;

        /// <summary>
        /// Shorthand for a load with no update failure: UpdateFailure is set to Maybe.Empty.
        /// </summary>
        public LoadResultLicenseMessage(StoredLicenseData data, Maybe<VersionUpdateMeta> updateMeta, ILicenseVerification licenseVerification) : this(data, updateMeta, Maybe<UpdateFailureDetails>.Empty, licenseVerification){ }

        public LoadResultLicenseMessage(StoredLicenseData data, Maybe<VersionUpdateMeta> updateMeta, Maybe<UpdateFailureDetails> updateFailure, ILicenseVerification licenseVerification)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            UpdateMeta = updateMeta;
            UpdateFailure = updateFailure;
            _licenseVerification = licenseVerification ?? throw new ArgumentNullException(nameof(licenseVerification));
        }

        private ILicenseUnitState CreateLicenseUnit(StoredLicenseData data)
        {
            // If any signed field is missing, the result is NoLicenseUnitState rather than an
            // error, so partly stored data yields no license unit.
            if(data.Signature is null || data.Fingerprint is null || data.Email is null || data.RenewBefore is null || data.Capabilities is null)
                return new NoLicenseUnitState();

            var (signature, email, machine, renewBefore, capability) = (
                data.Signature, data.Email, data.Fingerprint, data.RenewBefore.Value, (LicenseCapability)data.Capabilities.Value
            );

            // The signature is checked over email, fingerprint, renew-before date and
            // capabilities; a failed check also falls back to NoLicenseUnitState.
            var verified = _licenseVerification.VerifySignature(signature, email, machine, renewBefore, capability);
            if (!verified)
                return new NoLicenseUnitState();

            ILicenseUnitInformation info = data.Information;

            // A verified unit starts with LicenseValidationState.Unchecked.
            return new LicenseUnitState(data.RenewBefore.Value, (LicenseCapability)data.Capabilities.Value, data.Signature, info, LicenseValidationState.Unchecked);
        }

        private (ApplicationState, IStateMachineEffect) UpdateLicense(ApplicationState state)
        {
            // Only an unloaded license is replaced, so a repeated or late load result leaves the
            // current license state alone and adds no license effect.
            if (state.LicenseState is not UnloadedLicenseState) return (state, StateMachineEffect.None);
            if (Data.Email is null) return (state.WithLicense(new NoUserLicenseState()), new RequestTimeEffect());
            // The stored data belongs to another fingerprint, so the license is not used; the
            // stored fingerprint and email are kept in the mismatch state.
            if (state.Fingerprint != Data.Fingerprint) return (state.WithLicense(new FingerprintMismatchLicenseState(Data.Fingerprint, Data.Email)), new RequestTimeEffect());
            var account = new UserAccount(Data.Email, Data.Name);
            var unit = CreateLicenseUnit(Data);
            // The unit built from stored data is kept while FetchLicenseUnitEffect asks for one
            // for this fingerprint and email; false is passed as the LicenseState manual flag.
            return (state.WithLicense(new LicenseState(account, unit, false)), new FetchLicenseUnitEffect(state.Fingerprint, account.Email));
        }

        private (ApplicationState, IStateMachineEffect) UpdateVersion(ApplicationState state)
        {
            if (!UpdateMeta.HasValue)
                return (state, StateMachineEffect.None);

            var info = UpdateMeta.Value;

            // When To equals the running version, the update is installed. The notes view opens
            // only if some release note has text and no view is open (Ui.IsEmpty).
            if (info.To == state.Version.Current)
            {
                if (info.ReleaseNotes.Any(x => !string.IsNullOrEmpty(x.Notes)) && state.Ui.IsEmpty)
                    state = state.WithView(new AfterUpdateInformationView(state.Version.Current, info));
            }
            else if (info.From == state.Version.Current)
            {
                // When From still equals the running version, the update did not apply. Updates
                // switch to Manual, and the target version, installer URL and failure details are
                // recorded. A notification then points to Settings.
                state = state.Version.WithAllowUpdates(UpdateStrategy.Manual).WithUpdate(new UpdateFailedVersionState(state.Version.Current, info.To, info.MsiUrl, UpdateFailure)).Pipe(state.WithVersion);
                return (state, new ShowNotificationEffect("Grunt could not update automatically. Open Settings to download and install the update manually.", ShowNotificationEffect.NotificationType.UpdateAvailable));
            }

            return (state, StateMachineEffect.None);
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            // The version step runs first and its state feeds UpdateLicense, so both changes are
            // kept, and Batch receives both effects.
            var (s1, e1) = UpdateVersion(state);
            var (s2, e2) = UpdateLicense(s1);

            return (s2, StateMachineEffect.Batch(e1, e2));
        }
    }
}
