using System.Net.Http;

namespace Grunt.Api.Models.Authentication;

/// <summary>
/// How a request proves who sends it.
/// </summary>
public interface IAuthenticationScheme
{
    /// <summary>
    /// Puts the credentials on a request.
    /// </summary>
    void Apply(HttpRequestMessage request);
}
