using System;
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    /// <summary>
    /// A message for setting the name of the license to trial.
    /// </summary>
    public sealed class RegisterNameForTrialLicenseMessage : ILicenseMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the RegisterNameForTrialLicenseMessage class.
        /// </summary>
        /// <param name="firstName">The first name.</param>
        /// <param name="lastName">The last name.</param>
        public RegisterNameForTrialLicenseMessage(string firstName, string lastName)
        {
            this.FirstName = firstName ?? throw new ArgumentNullException(nameof(firstName));
            this.LastName = lastName ?? throw new ArgumentNullException(nameof(lastName));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the first name.
        /// </summary>
        public string FirstName
        {
            get;
        }

        /// <summary>
        /// Gets the last name.
        /// </summary>
        public string LastName
        {
            get;
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public (ILicenseState newState, IStateMachineEffect effect) Update(ILicenseState state)
        {
            // The e-mail comes from the registration state, not this message, so the address
            // chosen earlier is the one signed up.
            if (state is RegisterForTrialLicenseState registerForTrialState)
            {
                // The new state keeps the address so the later EmailLoginResponseMessage can be
                // matched to this sign-up.
                var signingUpForTrialState = new SigningUpForTrialLicenseState(registerForTrialState.Fingerprint, registerForTrialState.EmailAddress);

                // Names are passed as given; empty strings are accepted because only null is
                // rejected.
                var effect = new SignUpForTrialLicenseEffect(registerForTrialState.EmailAddress, this.FirstName, this.LastName);

                return (signingUpForTrialState, effect);
            }

            // Without a prior RegisterForTrialLicenseMessage, the name is ignored.
            return (state, StateMachineEffect.None);
        }

        #endregion
    }
}
