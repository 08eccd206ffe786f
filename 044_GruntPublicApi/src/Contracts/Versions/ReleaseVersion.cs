namespace Grunt.PublicApi.Contracts.Versions;

/// <summary>
/// The version of the add-in as the public API takes it.
/// </summary>
public sealed record ReleaseVersion(VersionNumber VersionNumber, BuildIdentifier BuildIdentifier);
