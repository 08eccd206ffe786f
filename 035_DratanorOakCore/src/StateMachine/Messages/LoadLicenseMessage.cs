/*
 * Asks for the stored license to be loaded: the state is returned unchanged and LoadLicenseEffect
 * carries the current version.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class LoadLicenseMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state) => (state, new LoadLicenseEffect(state.Version.Current));
    }
}
