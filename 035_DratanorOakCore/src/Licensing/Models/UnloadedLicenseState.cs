/*
 * License state before a license is loaded. It holds only the fingerprint and, unlike the other
 * fingerprint-only states, rejects null.
 */
using System;
namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class UnloadedLicenseState : ILicenseState
    {
        public UnloadedLicenseState(string fingerprint)
        {
            Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
        }

        public string Fingerprint { get; }
    }
}
