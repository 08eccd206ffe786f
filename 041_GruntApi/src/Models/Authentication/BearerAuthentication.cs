/*
 * Sets an "Authorization: Bearer" header from AccessToken; PersistentGrant accepts only this
 * scheme.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Grunt.Api.Models.Authentication;

public sealed record BearerAuthentication(string AccessToken) : IAuthenticationScheme
{
    public void Apply(HttpRequestMessage request)
        => request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
}
