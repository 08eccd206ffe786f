/*
 * Reads an auto-login JSON response into a status and a token. A nested converter turns the status
 * string into an AutoLoginState. Writing this type back to JSON throws.
 */
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models;
#nullable disable

public class AutoLoginResult
{
    public AutoLoginResult()
    {
    }

    [JsonProperty("status"), JsonConverter(typeof(AutoLoginStateConverter))]
    public AutoLoginState Status { get; private set; }

    [JsonProperty("token")]
    public string Token { get; private set; }

    private class AutoLoginStateConverter : JsonConverter<AutoLoginState>
    {
        public override void WriteJson(JsonWriter writer, AutoLoginState value, Newtonsoft.Json.JsonSerializer serializer)
        {
            throw new System.NotSupportedException();
        }

        public override AutoLoginState ReadJson(JsonReader reader, System.Type objectType, AutoLoginState existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // The match is exact and case-sensitive: "validated" gives Validated, while any other
            // string or a null value falls to NotValidated.
            if ((string)reader.Value! == "validated")
                return AutoLoginState.Validated;

            return AutoLoginState.NotValidated;
        }
    }
}
