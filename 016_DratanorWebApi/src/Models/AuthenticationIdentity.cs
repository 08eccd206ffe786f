/*
 * Carries the access_token value read from JSON; only deserialization sets it.
 */
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models
{
    public class AuthenticationIdentity
    {
        private AuthenticationIdentity()
        {
        }

        [JsonProperty("access_token")]
        public string AccessToken { get; private set; }
    }
}
