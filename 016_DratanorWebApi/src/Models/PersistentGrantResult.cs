/*
 * Reads a persistent-grant JSON response, then splits its unmapped key field into Key and
 * Fingerprint after deserialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models;

#nullable disable

public class PersistentGrantResult
{
    [JsonProperty("email")]
    public string EmailAddress { get; private set; }

    /// <summary>
    /// Gathers JSON fields with no mapped property, key among them, for the callback below.
    /// </summary>
    [JsonExtensionData]
    IDictionary<string, JToken> _additionalData;

    public string Fingerprint { get; private set; }

    public string Key { get; private set; }

    [JsonProperty("name")]
    public string Name { get; private set; }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        // "abc/def" yields Key "abc" and Fingerprint "def"; parts past the second are dropped, and
        // a missing key or slash throws.
        string[] key = ((string)_additionalData["key"]).Split('/');
        Key = key[0];
        Fingerprint = key[1];
    }
}
