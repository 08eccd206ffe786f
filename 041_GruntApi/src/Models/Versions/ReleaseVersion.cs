namespace Grunt.Api.Models.Versions;

/// <summary>
/// The version of the add-in as the API takes it.
/// </summary>
public sealed record ReleaseVersion(VersionNumber VersionNumber, BuildIdentifier BuildIdentifier);
