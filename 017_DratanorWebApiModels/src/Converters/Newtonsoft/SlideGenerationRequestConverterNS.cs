/*
 * Serializes slide generation requests under a "format" tag, and only "v1" is supported in either
 * direction. The request holds state and data as JSON text, but the document embeds them as real
 * JSON values: writing parses them and reading re-serializes them compactly. On reading, an
 * unknown format throws, while a v1 object with any missing field yields null.
 */
using Dratanor.WebApi.Models.Ai;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="ISlideGenerationRequest"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public class SlideGenerationRequestConverterNS : JsonConverter<ISlideGenerationRequest>
    {
        /// <inheritdoc/>
        public override ISlideGenerationRequest ReadJson(JsonReader reader, Type objectType, ISlideGenerationRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);
            var format = obj["format"]?.ToString();

            switch (format)
            {
                case "v1":
                    {
                        var emailAddress = obj["emailAddress"]?.ToString();
                        var fingerprint = obj["fingerprint"]?.ToString();
                        var releaseVersion = obj["version"]?.ToObject<ReleaseVersion>();
                        var model = obj["model"]?.ToObject<SlideGenerationModel>();
                        // Formatting.None writes the value without indentation, so a state written
                        // from "{ \"a\": 1 }" comes back as "{\"a\":1}", and a JSON string value
                        // keeps its quotes.
                        var state = obj["state"]?.ToString(Formatting.None);
                        var data = obj["data"]?.ToString(Formatting.None);

                        if (emailAddress == null
                            || fingerprint == null
                            || releaseVersion == null
                            || model == null
                            || state == null
                            || data == null)
                        {
                            return null;
                        }

                        return new SlideGenerationRequest(emailAddress, fingerprint, releaseVersion, model, state, data);
                    }

                default:
                    // A missing format reads as null and also lands here, giving the message
                    // "Unexpected format: " with nothing after it.
                    throw new JsonSerializationException($"Unexpected format: {format}");
            }
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, ISlideGenerationRequest value, JsonSerializer serializer)
        {
            JObject json = new();

            if (value is SlideGenerationRequest v1SlideGenerationRequest)
            {
                json["format"] = "v1";
                json["emailAddress"] = v1SlideGenerationRequest.EmailAddress;
                json["fingerprint"] = v1SlideGenerationRequest.Fingerprint;
                // Version and model go through the caller's serializer, while ReadJson restores
                // them with ToObject and default settings.
                json["version"] = JToken.FromObject(v1SlideGenerationRequest.ReleaseVersion, serializer);
                json["model"] = JToken.FromObject(v1SlideGenerationRequest.Model, serializer);
                // JToken.Parse throws if State or Data is not valid JSON text, so only well-formed
                // JSON strings can be written.
                json["state"] = JToken.Parse(v1SlideGenerationRequest.State);
                json["data"] = JToken.Parse(v1SlideGenerationRequest.Data);
            }
            else
            {
                throw new JsonSerializationException("Unknown type of ISlideGenerationRequest");
            }

            json.WriteTo(writer);
        }
    }
}
