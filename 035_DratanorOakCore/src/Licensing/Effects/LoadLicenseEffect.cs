/*
 * Reads the licence stored on this machine and hands it back in a load-result message.
 */
using System.Threading.Tasks;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Licensing.Messages;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Reads the licence stored on this machine.
    /// </summary>
    public sealed class LoadLicenseEffect : ILicenseEffect<IEnvironment>
    {
        /// <inheritdoc/>
        public Task<ILicenseMessage> Run(IEnvironment environment)
        {
            // The read is synchronous, so the task is already completed when it is returned.
            return Task.FromResult<ILicenseMessage>(new LoadResultLicenseMessage(environment.GetStoredLicense()));
        }
    }
}
