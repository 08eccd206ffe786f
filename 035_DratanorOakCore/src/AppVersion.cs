using System;

using Dratanor.Serialization.Composites;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core;

/// <summary>
/// The add-in's own version: year, release, type letter, revision and build identifier. Versions
/// order as their release versions do.
/// </summary>
public sealed record AppVersion(int Year, int Release, string Type, int Revision, int BuildIdentifier)
    : IComparable<AppVersion>
{
    public int CompareTo(AppVersion other) =>
        other is null ? 1 : ToRelease(this).CompareTo(ToRelease(other));

    private static ReleaseVersion ToRelease(AppVersion version) =>
        new(new VersionNumber(version.Year, version.Release, version.Type, version.Revision),
            new BuildIdentifier(version.BuildIdentifier));

    public override string ToString() => $"{Year}.{Release}-{Type}{Revision}+{BuildIdentifier}";

    /// <summary>
    /// The five fields are stored in order at indices 0 to 4.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AppVersion>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<int>(0, nameof(Year));
            RegisterMember<int>(1, nameof(Release));
            RegisterMember<string>(2, nameof(Type));
            RegisterMember<int>(3, nameof(Revision));
            RegisterMember<int>(4, nameof(BuildIdentifier));
        }
    }
}
