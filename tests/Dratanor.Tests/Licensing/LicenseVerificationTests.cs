/*
 * A signature of random bytes has to be refused, with VerifySignature returning false rather than
 * throwing.
 */
using System.Security.Cryptography;
using Dratanor.Licensing;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Licensing;

public class LicenseVerificationTests
{
    [Fact]
    public void ALicenseItCannotVerifyIsRefused()
    {
        var signature = Convert.ToBase64String(RandomNumberGenerator.GetBytes(128));

        Assert.False(new LicenseVerification().VerifySignature(signature, "a@b.test", "FP", 1_900_000_000, LicenseCapability.Edit | LicenseCapability.Create));
    }
}
