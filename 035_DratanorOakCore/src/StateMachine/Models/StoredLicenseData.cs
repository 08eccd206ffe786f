/*
 * Flat license record in which every field may be null; Empty builds a fresh all-null instance on
 * each access. Its fields mirror a LicenseUnitState plus a UserAccount, but capabilities are a raw
 * int and renew-before a nullable long. Each value therefore needs a null check before those
 * objects can be built from it.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class StoredLicenseData
{
    public static StoredLicenseData Empty => new(null, null, null, null, null, null, null);

    public StoredLicenseData(
        string? fingerprint,
        string? email,
        string? name,
        long? renewBefore,
        string? signature,
        int? capabilities,
        ILicenseUnitInformation? information)
    {
        Fingerprint = fingerprint;
        Email = email;
        Name = name;
        RenewBefore = renewBefore;
        Signature = signature;
        Capabilities = capabilities;
        Information = information;
    }

    public int? Capabilities { get; }

    public string? Email { get; }

    public string? Fingerprint { get; }

    public ILicenseUnitInformation? Information { get; }

    public string? Name { get; }

    public long? RenewBefore { get; }

    public string? Signature { get; }
}
