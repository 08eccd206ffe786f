/*
 * Converts a query result, which is a list of resource descriptors, to and from a JSON object
 * whose "resources" array holds one object per entry with an identifier, a friendly name and an
 * integer resource type. Two private Convert overloads do the per-entry work. When reading, one
 * turns each JSON element into a tuple; when writing, the other turns the whole tuple array into a
 * JArray. Entries keep their order in both directions.
 */
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="RemoteResourceQueryResult"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public sealed class RemoteResourceQueryResultConverterNS : JsonConverter<RemoteResourceQueryResult>
    {
        private static (string Identifier, string FriendlyName, RemoteResourceType ResourceType) Convert(JToken json)
        {
            // Identifier and friendly name are taken as strings, and the resource type integer is
            // cast to the enum without checking that it names a defined member.
            return (
                json.Value<string>("identifier"),
                json.Value<string>("friendlyName"),
                (RemoteResourceType)json.Value<int>("resourceType")
            );
        }

        private static JToken Convert(ImmutableArray<(string Identifier, string FriendlyName, RemoteResourceType ResourceType)> immutableArray)
        {
            var array = new JArray();

            foreach (var item in immutableArray)
            {
                var (identifier, friendlyName, resourceType) = item;

                array.Add(new JObject()
                {
                    { "identifier", identifier },
                    { "friendlyName", friendlyName },
                    { "resourceType", JToken.FromObject(resourceType) }
                });
            }

            return array;
        }

        /// <inheritdoc/>
        public override RemoteResourceQueryResult ReadJson(JsonReader reader, Type objectType, RemoteResourceQueryResult existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // The cast requires "resources" to be a JSON array; an empty array yields a result
            // with no entries.
            var jsonArray = (JArray)jsonObject.GetValue("resources");
            var immutableArray = jsonArray.Select(rr => Convert(rr)).ToImmutableArray();
            return new RemoteResourceQueryResult(immutableArray);
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, RemoteResourceQueryResult value, JsonSerializer serializer)
        {
            new JObject
            {
                { "resources", Convert(value.Resources) }
            }.WriteTo(writer);
        }
    }
}
