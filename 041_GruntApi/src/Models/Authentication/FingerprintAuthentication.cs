using System.Net.Http;

namespace Grunt.Api.Models.Authentication;

/// <summary>
/// A signed-in user on this machine: the e-mail address and the machine fingerprint.
/// </summary>
public sealed record FingerprintAuthentication(string Email, string Fingerprint) : IAuthenticationScheme
{
    public void Apply(HttpRequestMessage request)
    {
        request.Headers.Add("X-Email", Email);
        request.Headers.Add("X-Fingerprint", Fingerprint);
    }
}
