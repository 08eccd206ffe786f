/*
 * Serializes a persistent grant result with its grant key and fingerprint packed into one
 * slash-joined "key" string, and splits that string apart again when reading. Unlike the generic
 * converters here, it claims only the exact PersistentGrantResult type through CanConvert.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="PersistentGrantResult"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public class PersistentGrantResultConverterNS : JsonConverter
    {
        /// <inheritdoc/>
        public override bool CanConvert(Type objectType) => objectType == typeof(PersistentGrantResult);

        /// <inheritdoc/>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);

            var email = json["email"].Value<string>();
            var key = json["key"].Value<string>();
            var name = json["name"].Value<string>();

            // Only the first two segments are used, so "g1/f1" gives grantKey "g1" and fingerprint
            // "f1". A key with no slash leaves a single element, and indexing the second one
            // throws.
            var keyparts = key.Split('/');
            var grantKey = keyparts[0];
            var fingerprint = keyparts[1];
            return new PersistentGrantResult(email, fingerprint, grantKey, name);
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var pgresult = (PersistentGrantResult)value;

            new JObject()
            {
                { "email", JToken.FromObject(pgresult.EmailAddress) },
                { "name", JToken.FromObject(pgresult.Name) },
                { "key", JToken.FromObject(pgresult.Key + "/" + pgresult.Fingerprint) }
            }.WriteTo(writer);
        }
    }
}
