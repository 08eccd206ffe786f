/*
 * Records download progress in the version state while a download is in progress; in any other
 * update phase the message is dropped, so a progress report arriving after the download phase has
 * ended changes nothing.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.StateMachine;
using System;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class DownloadUpdateProgressMessage : IApplicationMessage
    {
        /// <summary>
        /// The percentage is stored as given; no range check is applied here.
        /// </summary>
        public DownloadUpdateProgressMessage(int percentage)
        {
            Percentage = percentage;
        }

        public int Percentage { get; }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.Version.Update is DownloadingVersionState upgrade)
            {
                var newUpgrade = upgrade.WithPercentage(Percentage);
                var newVersion = state.Version.WithUpdate(newUpgrade);
                return (state.WithVersion(newVersion), StateMachineEffect.None);
            }

            return (state, StateMachineEffect.None);
        }
    }
}
