/*
 * Maps a license JSON response to read-only properties. A nested converter derives HasLicense from
 * the status string. RenewBefore and ValidUntil stay raw numbers and the signature stays a plain
 * string, with no checking here.
 */
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models;
#nullable disable

public class LicenseResult
{
    public LicenseResult()
    {
    }

    [JsonProperty("status"), JsonConverter(typeof(HasLicenseConverter))]
    public bool HasLicense { get; private set; }

    [JsonProperty("license")]
    public string LicenseId { get; private set; }

    [JsonProperty("renewBefore")]
    public long RenewBefore { get; private set; }

    [JsonProperty("signature")]
    public string Signature { get; private set; }

    [JsonProperty("suspended")]
    public bool Suspended { get; private set; }

    [JsonProperty("validUntil")]
    public long ValidUntil { get; private set; }

    private class HasLicenseConverter : JsonConverter<bool>
    {
        public override void WriteJson(JsonWriter writer,  bool value, Newtonsoft.Json.JsonSerializer serializer)
        {
            throw new System.NotSupportedException();
        }

        public override bool ReadJson(JsonReader reader, System.Type objectType, bool existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // Only the exact string "license" means true; any other status, including null, gives
            // false.
            if ((string)reader.Value! == "license")
                return true;

            return false;
        }
    }
}
