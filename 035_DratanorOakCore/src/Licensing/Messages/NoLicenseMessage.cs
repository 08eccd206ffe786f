/*
 * Does nothing: every state is returned unchanged with no effect, so sending this message leaves
 * the license state machine exactly as it was.
 */
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for removing a license.
    /// </summary>
    public sealed class NoLicenseMessage : ILicenseMessage
    {
        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
