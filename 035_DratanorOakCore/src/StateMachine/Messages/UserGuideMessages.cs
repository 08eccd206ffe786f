/*
 * Messages for the user guide. One stores a fetched guide and the other records consumed items,
 * and each returns a save effect for what changed. After a guide result, with or without a guide,
 * NextEffect picks what runs next. It chooses a version check for a licensed user whose update is
 * up to date or available, and a time request otherwise.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models.UserGuide;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.StateMachine.Messages;

public sealed class UserGuideResultMessage : IApplicationMessage
{
    public UserGuideResultMessage(Maybe<UserGuideResult> userGuide)
    {
        UserGuide = userGuide;
    }

    public Maybe<UserGuideResult> UserGuide { get; }

    private static IStateMachineEffect NextEffect(ApplicationState state)
    {
        if (state.LicenseState is LicenseState user)
        {
            var update = state.Version.Update;
            // Unlike Tick, a failed update does not trigger a check here and goes straight to the
            // time request.
            if (update is VersionUpToDate || update is UpdateAvailableVersionState)
            {
                return new CheckVersionEffect(new MachineGrantAuthentication(state.Fingerprint, user.Account.Email), state.Version.Current, state.Version.Architecture);
            }
            else
            {
                return new RequestTimeEffect();
            }
        }
        else
        {
            return new RequestTimeEffect();
        }
    }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        if (UserGuide.HasValue)
        {
            var value = UserGuide.Value;
            var userGuide = UserGuideState.Create(value.Items);
            state = state.WithUserGuide(userGuide);
            // Both effects go out together. NextEffect receives the state that already holds the
            // new guide, though it only reads license and version.
            return (state, StateMachineEffect.Batch([new SaveUserGuideEffect(userGuide), NextEffect(state)]));
        }
        else
        {
            // Without a guide the stored guide stays as it is, and nothing is saved.
            return (state, NextEffect(state));
        }
    }
}

public sealed class UserGuideConsumptionMessage : IApplicationMessage
{
    public UserGuideConsumptionMessage(ImmutableHashSet<string> consumed)
    {
        Consumed = consumed;
    }

    public ImmutableHashSet<string> Consumed { get; }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        // ReportItems builds the updated guide from the consumed ids. The new state and the save
        // effect hold that same guide value.
        var userGuide = state.UserGuide.ReportItems(Consumed);
        state = state.WithUserGuide(userGuide);
        return (state, new SaveUserGuideConsumptionEffect(userGuide));
    }
}
