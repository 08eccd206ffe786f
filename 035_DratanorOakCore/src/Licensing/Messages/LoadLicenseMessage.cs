/*
 * Asks for the stored license to be loaded, in any state and without changing it.
 * LoadResultLicenseMessage then acts on the loaded data only while the state is
 * UnloadedLicenseState.
 */
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for loading the license state.
    /// </summary>
    public sealed class LoadLicenseMessage : ILicenseMessage
    {
        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            return (state, new LoadLicenseEffect());
        }

        #endregion
    }
}
