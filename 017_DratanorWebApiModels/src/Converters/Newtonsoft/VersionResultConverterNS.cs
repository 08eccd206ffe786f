/*
 * Converts version results to and from a JSON object with lowercase string values for track and
 * groupPolicy. On read, the presence of an "update" object picks the result type: with one the
 * result is an update-available result, without it an up-to-date result. On write, the same two
 * concrete types are recognised, and only the update-available one emits "update". The private
 * mapping helpers fall back to a default for unknown input, so unexpected strings never throw
 * here.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public sealed class VersionResultConverterNS : JsonConverter<IVersionResult>
    {
        /// <summary>
        /// Strings other than "stable" and "early", including "none", map to None.
        /// </summary>
        private static ReleaseTrackGroupPolicy ReadGroupPolicy(string groupPolicy)
        {
            return groupPolicy switch
            {
                "stable" => ReleaseTrackGroupPolicy.Stable,
                "early" => ReleaseTrackGroupPolicy.Early,
                _ => ReleaseTrackGroupPolicy.None
            };
        }
        
        /// <summary>
        /// "stable" has no arm of its own; the default arm turns it and any unrecognised string
        /// into Stable.
        /// </summary>
        private static ReleaseTrackType ReadTrack(string track)
        {
            return track switch
            {
                "nightlydevelop" => ReleaseTrackType.NightlyDevelop,
                "nightlymain" => ReleaseTrackType.NightlyMain,
                "early" => ReleaseTrackType.Early,
                _ => ReleaseTrackType.Stable
            };
        }

        /// <summary>
        /// Any value other than Early and Stable is written as "none", which reads back as None.
        /// </summary>
        private static string WriteGroupPolicy(ReleaseTrackGroupPolicy groupPolicy)
        {
            return groupPolicy switch
            {
                ReleaseTrackGroupPolicy.Early => "early",
                ReleaseTrackGroupPolicy.Stable => "stable",
                _ => "none"
            };
        }
        
        /// <summary>
        /// Stable and any undefined enum value are written as "stable".
        /// </summary>
        private static string WriteTrack(ReleaseTrackType value)
        {
            return value switch
            {
                ReleaseTrackType.NightlyDevelop => "nightlydevelop",
                ReleaseTrackType.NightlyMain => "nightlymain",
                ReleaseTrackType.Early => "early",
                _ => "stable"
            };
        }
        
        public override IVersionResult ReadJson(JsonReader reader, Type objectType, IVersionResult? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);

            ReleaseTrackType track = ReadTrack(obj.Value<string>("track")!);
            ReleaseTrackGroupPolicy groupPolicy = ReadGroupPolicy(obj.Value<string>("groupPolicy")!);
            // A missing "update", a JSON null or a non-object value all make the cast yield null,
            // which selects the up-to-date result.
            var update = (obj["update"] as JObject)?.ToObject<UpdateVersionInformation>();

            return update == null
                ? new VersionUpToDateResult(track, groupPolicy)
                : new VersionUpdateAvailableResult(track, groupPolicy, update);
        }

        public override void WriteJson(JsonWriter writer, IVersionResult? value, JsonSerializer serializer)
        {
            if (value == null)
                return;

            var obj = new JObject();

            // An implementation of the interface that matches neither type adds no properties, so
            // an empty object is written.
            if (value is VersionUpToDateResult r0)
            {
                obj.Add("track", JToken.FromObject(WriteTrack(r0.Track)));
                obj.Add("groupPolicy", JToken.FromObject(WriteGroupPolicy(r0.GroupPolicy)));
            }
            else if (value is VersionUpdateAvailableResult r1)
            {
                obj.Add("track", JToken.FromObject(WriteTrack(r1.Track)));
                obj.Add("groupPolicy", JToken.FromObject(WriteGroupPolicy(r1.GroupPolicy)));
                // JToken.FromObject uses a default serializer, not the one passed in, so that
                // serializer's settings do not apply to the update payload.
                obj.Add("update", JToken.FromObject(r1.Update));
            }

            obj.WriteTo(writer);
        }
    }
}
