using System;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.StateMachine;
using Dratanor.WebApi;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// An effect for downgrading a personal license to a reader license.
    /// </summary>
    public sealed class DowngradeToReaderEffect : ILicenseEffect<IWebApiClient>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DowngradeToReaderEffect class.
        /// </summary>
        /// <param name="email">The e-mail address.</param>
        /// <param name="fingerprint">The machine fingerprint.</param>
        public DowngradeToReaderEffect(string email, string fingerprint)
        {
            // Both values are required, because the reader license is created for this user on
            // this machine.
            this.Email = email ?? throw new ArgumentNullException(nameof(email));
            this.Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the e-mail address.
        /// </summary>
        public string Email
        {
            get;
        }

        /// <summary>
        /// Gets the machine fingerprint.
        /// </summary>
        public string Fingerprint
        {
            get;
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public async System.Threading.Tasks.Task<ILicenseMessage> Run(IWebApiClient client)
        {
            // Any exception from the call propagates from Run; no CheckLicenseMessage is returned
            // in that case.
            await client.CreateReaderLicense(this.Email, this.Fingerprint);

            // A check follows, so the new reader license is fetched and validated like any other.
            return new CheckLicenseMessage();
        }

        #endregion
    }
}
