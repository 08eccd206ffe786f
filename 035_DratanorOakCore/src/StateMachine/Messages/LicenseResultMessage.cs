using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Messages;

/// <summary>
/// The licence the web service holds for the signed-in user. It replaces the licence unit, is
/// stored, and is validated against the current time.
/// </summary>
public sealed class LicenseResultMessage : IApplicationMessage
{
    public LicenseResultMessage(LicenseResult licenseResult)
    {
        LicenseResult = licenseResult;
    }

    /// <summary>Null when the user holds no licence.</summary>
    public LicenseResult LicenseResult { get; }

    private ILicenseUnitState CreateLicenseUnit() =>
        LicenseResult is null
            ? new NoLicenseUnitState()
            : new LicenseUnitState(LicenseResult.RenewBefore, LicenseResult.Capabilities, LicenseResult.Signature,
                LicenseResult.Unit, LicenseValidationState.Unchecked);

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        if (state.LicenseState is not LicenseState licenseState)
        {
            return (state, StateMachineEffect.None);
        }

        state = state.WithLicense(licenseState.WithLicenseUnitState(CreateLicenseUnit()));
        return (state, StateMachineEffect.Batch(new SaveLicenseEffect(state), new RequestTimeEffect()));
    }
}
