/*
 * Immutable holder for an access token, mapped to the JSON name "access_token" under both
 * Newtonsoft.Json and System.Text.Json; two instances are equal when their token strings match
 * ordinally.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models
{
  public class AuthenticationIdentity
  {
    public AuthenticationIdentity(string accessToken)
    {
      AccessToken = accessToken;
    }

    [JsonProperty(PropertyName = "access_token")]
    [JsonPropertyName("access_token")]
    public string AccessToken { get; }

    public override bool Equals(object obj)
    {
      return obj is AuthenticationIdentity info &&
             AccessToken == info.AccessToken;
    }

    public override int GetHashCode()
    {
      return -119125846 + AccessToken.GetHashCode();
    }
  }
}
