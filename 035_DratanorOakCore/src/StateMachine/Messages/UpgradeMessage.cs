/*
 * Two license follow-up messages. UpgradeMessage opens a license page whose query carries the
 * user's email. UpdateFingerprintMessage restarts email login after a fingerprint mismatch. Each
 * returns the state unchanged with no effect when the license state is not the kind it expects.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using System.Net;

namespace Dratanor.Oak.Core.StateMachine.Messages;

public sealed class UpgradeMessage : IApplicationMessage
{
    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        if (state.LicenseState is LicenseState license)
        {
            // UrlEncode escapes characters such as + and @ so the email cannot break the query
            // string.
            var effect = new OpenWebPageEffect($"https://www.vendor.example/redirect/get-license?email={WebUtility.UrlEncode(license.Account.Email)}");
            return (state.WithView(Maybe<IApplicationView>.Empty), effect);
        }

        return (state, StateMachineEffect.None);
    }
}

public sealed class UpdateFingerprintMessage : IApplicationMessage
{
    public UpdateFingerprintMessage()
    { }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        if (state.LicenseState is FingerprintMismatchLicenseState mismatch)
        {
            // The license becomes logging-in, and the login request reuses the email stored with
            // the mismatch.
            return (
                state.WithLicense(new LoggingInUserLicenseState()),
                new RequestEmailLoginEffect(mismatch.EmailAddress)
            );
        }

        return (state, StateMachineEffect.None);
    }
}
