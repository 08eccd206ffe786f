/*
 * Maps an AppVersion to and from the WebApi ReleaseVersion, System.Version, and the ReleaseVersion
 * shapes of the Grunt API models and public contracts. Each ReleaseVersion mapping copies year,
 * release, type and revision into a VersionNumber, plus the build identifier on its own. The
 * System.Version path carries only year and release and fills the other fields with fixed values.
 */
using System;

using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core;

public static class AppVersionExtensions
{
    /// <summary>
    /// A release whose VersionNumber or BuildIdentifier is null throws NullReferenceException here,
    /// since both are read directly.
    /// </summary>
    public static AppVersion ToAppVersion ( this ReleaseVersion version )
    {
        AppVersion appVersion = new AppVersion(
            version.VersionNumber.Year,
            version.VersionNumber.Release,
            version.VersionNumber.Type,
            version.VersionNumber.Revision,
            version.BuildIdentifier.Identifier) ;
        return appVersion;
    }
    /// <summary>
    /// Recovers year and release only. Version(2024, 24, 3, 17) gives year 2024 and release 3,
    /// while type, revision and build identifier come back as "r", 0 and 4000 rather than the
    /// stamped values. A two-part Version has Build -1, which becomes the release.
    /// </summary>
    public static AppVersion ToAppVersion(this Version version)
    {
        AppVersion appVersion = new AppVersion(
            2000 + version.Minor,
            version.Build,
            "r",
            0,
            4000);
        return appVersion;
    }

    /// <summary>
    /// The plain Version that the shape and presentation tags are stamped with: Minor and Build give
    /// year and release back through ToAppVersion(Version); the year leads as Major, so a stamp of
    /// a later year compares greater.
    /// </summary>
    public static Version ToVersion(this AppVersion version) =>
        new Version(version.Year, version.Year - 2000, version.Release, version.BuildIdentifier);

    /// <summary>
    /// Reverses ToAppVersion(ReleaseVersion): the same four fields rebuild the VersionNumber, and
    /// the build identifier is wrapped on its own.
    /// </summary>
    public static ReleaseVersion ToReleaseVersion ( this AppVersion version )
    {
        VersionNumber number = new VersionNumber(
            version.Year,
            version.Release,
            version.Type,
            version.Revision);
        BuildIdentifier identifier = new BuildIdentifier(
            version.BuildIdentifier);
        ReleaseVersion releaseVersion = new ReleaseVersion( number, identifier );
        return releaseVersion;
    }

    /// <summary>
    /// Same mapping as ToReleaseVersion, but into the Grunt API model types. They share names with
    /// the imported WebApi models, so they are written fully qualified.
    /// </summary>
    public static global::Grunt.Api.Models.Versions.ReleaseVersion ToApiReleaseVersion(
        this AppVersion version )
    {
        global::Grunt.Api.Models.Versions.VersionNumber number =
            new global::Grunt.Api.Models.Versions.VersionNumber(
                version.Year,
                version.Release,
                version.Type,
                version.Revision );
        global::Grunt.Api.Models.Versions.BuildIdentifier identifier =
            new global::Grunt.Api.Models.Versions.BuildIdentifier(
                version.BuildIdentifier );
        global::Grunt.Api.Models.Versions.ReleaseVersion releaseVersion =
            new global::Grunt.Api.Models.Versions.ReleaseVersion(
                number, identifier );
        return releaseVersion;
    }

    /// <summary>
    /// Same mapping again, into the public contract types, so all three ReleaseVersion outputs
    /// match field for field.
    /// </summary>
    public static global::Grunt.PublicApi.Contracts.Versions.ReleaseVersion
        ToPublicApiReleaseVersion(
            this AppVersion version )
    {
        global::Grunt.PublicApi.Contracts.Versions.VersionNumber number =
            new global::Grunt.PublicApi.Contracts.Versions.VersionNumber(
                version.Year,
                version.Release,
                version.Type,
                version.Revision );
        global::Grunt.PublicApi.Contracts.Versions.BuildIdentifier identifier =
            new global::Grunt.PublicApi.Contracts.Versions.BuildIdentifier(
                version.BuildIdentifier );
        global::Grunt.PublicApi.Contracts.Versions.ReleaseVersion releaseVersion =
            new global::Grunt.PublicApi.Contracts.Versions.ReleaseVersion(
                number, identifier );
        return releaseVersion;
    }
}
