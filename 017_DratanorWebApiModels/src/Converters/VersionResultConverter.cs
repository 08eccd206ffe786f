/*
 * Converts version-check results to and from JSON, using lowercase strings for release tracks and
 * group policies. Read decides which result class to build only from whether a non-null "update"
 * value is present. Write emits "track" and "groupPolicy" for both known result classes and adds
 * "update" only for the update-available case, so written output reads back into the same class.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

public sealed class VersionResultConverter : JsonConverter<IVersionResult>
{
    private static ReleaseTrackGroupPolicy ReadGroupPolicy(string groupPolicy)
    {
        // Anything other than "stable" or "early", including "none" as written below, reads as
        // None.
        return groupPolicy switch
        {
            "stable" => ReleaseTrackGroupPolicy.Stable,
            "early" => ReleaseTrackGroupPolicy.Early,
            _ => ReleaseTrackGroupPolicy.None
        };
    }

    private static string WriteGroupPolicy(ReleaseTrackGroupPolicy groupPolicy)
    {
        return groupPolicy switch
        {
            ReleaseTrackGroupPolicy.Stable => "stable",
            ReleaseTrackGroupPolicy.Early => "early",
            _ => "none"
        };
    }

    private static ReleaseTrackType ReadTrack(string track)
    {
        // Any unrecognised track string falls back to Stable rather than failing.
        return track switch
        {
            "nightlydevelop" => ReleaseTrackType.NightlyDevelop,
            "nightlymain" => ReleaseTrackType.NightlyMain,
            "early" => ReleaseTrackType.Early,
            _ => ReleaseTrackType.Stable
        };
    }

    private static string WriteTrack(ReleaseTrackType value)
    {
        // Stable and any other enum value are written as "stable", matching the fallback in
        // ReadTrack.
        return value switch
        {
            ReleaseTrackType.NightlyDevelop => "nightlydevelop",
            ReleaseTrackType.NightlyMain => "nightlymain",
            ReleaseTrackType.Early => "early",
            _ => "stable"
        };
    }

    public override IVersionResult Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        (string track, string groupPolicy, var update) =
            JsonExtensions.ReadTuple<string, string, UpdateVersionInformation>(
                ref reader,
                ("track", "groupPolicy", "update"),
                options
            );

        // A non-null update is the only signal that an update is available, so an "update"
        // property holding null reads as up to date.
        if (update is not null)
        {
            return new VersionUpdateAvailableResult(ReadTrack(track), ReadGroupPolicy(groupPolicy), update);
        }

        return new VersionUpToDateResult(ReadTrack(track), ReadGroupPolicy(groupPolicy));
    }

    public override void Write(Utf8JsonWriter writer, IVersionResult value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        // An implementation matching neither case is written as an empty object.
        switch (value)
        {
            case VersionUpToDateResult upToDate:
                writer.WriteString("track", WriteTrack(upToDate.Track));
                writer.WriteString("groupPolicy", WriteGroupPolicy(upToDate.GroupPolicy));
                break;

            case VersionUpdateAvailableResult updateAvailable:
                writer.WriteString("track", WriteTrack(updateAvailable.Track));
                writer.WriteString("groupPolicy", WriteGroupPolicy(updateAvailable.GroupPolicy));
                // Writing the update here is what lets Read tell this case apart from the
                // up-to-date case.
                writer.WriteSerialize("update", updateAvailable.Update!, options);
                break;
        }

        writer.WriteEndObject();
    }
}
