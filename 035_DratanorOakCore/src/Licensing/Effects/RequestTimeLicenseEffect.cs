using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Licensing.Messages;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Answers with the present time, against which the licence unit is validated.
    /// </summary>
    public sealed class RequestTimeLicenseEffect : ILicenseEffect
    {
        /// <inheritdoc/>
        public Task<ILicenseMessage> Run()
        {
            return Task.FromResult<ILicenseMessage>(new TimeLicenseMessage(DateTime.UtcNow));
        }
    }
}
