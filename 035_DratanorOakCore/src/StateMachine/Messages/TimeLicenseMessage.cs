/*
 * Clock message that revalidates the license unit against its own timestamp and then starts at
 * most one background job per tick. Update first sets the unit to Expired, OutOfDate or Valid. It
 * then either hands off to Start while the app is loading or upgrading, or runs Tick. Tick seeds
 * unset timestamps, then tests three timers in a fixed order: license refresh after 12 hours,
 * version check after 30 minutes, daily trigger after one day. Only the first timer that is due
 * has its branch taken in a tick, even if that branch then returns no effect.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models.UserGuide;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.StateMachine.Messages;

public sealed class TimeLicenseMessage : IApplicationMessage
{
    public TimeLicenseMessage(DateTime timestamp)
    {
        Timestamp = timestamp;
    }

    public DateTime Timestamp { get; }

    /// <summary>
    /// Recomputes the unit's validation state from its RenewBefore ticks and stores the result back
    /// on the license. It is an instance method because the comparison uses this message's
    /// Timestamp.
    /// </summary>
    private LicenseState CheckLicenseUnitState(LicenseState state, LicenseUnitState licenseUnitState)
    {
        licenseUnitState = UpdateLicenseUnitState(licenseUnitState);
        return state.WithLicenseUnitState(licenseUnitState);
    }

    /// <summary>
    /// DateTime.MinValue means never set, so these two timers start from now and wait a full
    /// interval instead of firing at once. LastVersionCheck is not seeded, so a MinValue version
    /// time is already due on the first tick.
    /// </summary>
    private static ApplicationState EnsureStateInitialized(ApplicationState state, DateTime timestamp)
    {
        if (state.LastLicenseCheck == DateTime.MinValue)
        {
            state = state.WithLastLicenseCheck(timestamp);
        }

        if (state.LastDailyTrigger == DateTime.MinValue)
        {
            state = state.WithLastDailyTrigger(timestamp);
        }

        return state;
    }

    private Maybe<MachineGrantAuthentication> GetMachineGrantAuthentication(ApplicationState state)
    {
        if (state.LicenseState is LicenseState user)
        {
            // The version check is authenticated by the machine fingerprint together with the
            // license email.
            return new MachineGrantAuthentication(state.Fingerprint, user.Account.Email);
        }

        return Maybe<MachineGrantAuthentication>.Empty;
    }

    private (ApplicationState State, IStateMachineEffect Effect) Tick(ApplicationState state, DateTime timestamp)
    {
        state = EnsureStateInitialized(state, timestamp);

        // Example: last check at 08:00 and now 20:01 gives 20:00 < 20:01, so a refresh is due. At
        // exactly 20:00 it is not yet due.
        if (state.LastLicenseCheck.AddHours(12d) < timestamp)
        {
            if (state.LicenseState is LicenseState user)
            {
                // While a fetch is pending, the timestamp and the unit state are left alone, but
                // the fetch effect below is still returned again.
                if (user.LicenseUnitState is not FetchingLicenseUnitState)
                {
                    state = state.WithLastLicenseCheck(timestamp);
                    // The fetching state is built from the previous unit state.
                    user = user.WithLicenseUnitState(new FetchingLicenseUnitState(user.LicenseUnitState));
                }

                return (
                    state.WithLicense(user),
                    new FetchLicenseUnitEffect(state.Fingerprint, user.Account.Email)
                );
            }
        }
        else if (state.LastVersionCheck.AddMinutes(30d) < timestamp)
        {
            // The check time is recorded even when the update state below blocks the request, so
            // the next attempt comes 30 minutes later.
            state = state.WithLastVersionCheck(timestamp);
            var update = state.Version.Update;
            // Only these three update states ask again. Other states, such as downloading or
            // installing, send nothing.
            if (update is VersionUpToDate || update is UpdateAvailableVersionState || update is UpdateFailedVersionState)
            {
                var machine = GetMachineGrantAuthentication(state);
                return (
                    state,
                    new CheckVersionEffect(machine, state.Version.Current, state.Version.Architecture)
                );
            }
        }
        else if (state.LastDailyTrigger.AddDays(1d) < timestamp)
        {
            // The daily time only advances when the trigger fires. With no license, or with a
            // fetch pending, it stays due and is tried again on a later tick.
            if (state.LicenseState is LicenseState user && user.LicenseUnitState is not FetchingLicenseUnitState)
            {
                state = state.WithLastDailyTrigger(timestamp);
                // Tick is only called with this same Timestamp, so both timestamp values here are
                // equal.
                var (s, e) = ApplicationStateFunctions.TriggerEvent(state, new DailyLicenseTrigger(), Timestamp, ImmutableDictionary<string, string>.Empty);
                return (s, e);
            }
        }

        return (state, StateMachineEffect.None);
    }

    private LicenseUnitState UpdateLicenseUnitState(LicenseUnitState licenseUnitState)
    {
        // A RenewBefore of 0 is tested first and marks the unit Expired. Only a nonzero value is
        // compared with the clock.
        if (licenseUnitState.RenewBefore == 0L)
        {
            return licenseUnitState.WithValidationState(LicenseValidationState.Expired);
        }

        // Both values are DateTime ticks. If RenewBefore is one tick below Timestamp.Ticks the
        // unit is OutOfDate, and if the two are equal it stays Valid.
        if (licenseUnitState.RenewBefore < Timestamp.Ticks)
        {
            return licenseUnitState.WithValidationState(LicenseValidationState.OutOfDate);
        }

        return licenseUnitState.WithValidationState(LicenseValidationState.Valid);
    }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        // Validation runs on every tick, before the loading check, so Start also receives the
        // refreshed license.
        if (state.LicenseState is LicenseState license &&
            license.LicenseUnitState is LicenseUnitState licenseUnitState)
        {
            license = CheckLicenseUnitState(license, licenseUnitState);
            state = state.WithLicense(license);
        }

        // While loading or upgrading, Start handles the tick and none of the timers are examined.
        if (state.Progress is ApplicationStateProgress.Loading or ApplicationStateProgress.Upgrading)
        {
            return ApplicationStateFunctions.Start(state, Timestamp);
        }

        return Tick(state, Timestamp);
    }
}
