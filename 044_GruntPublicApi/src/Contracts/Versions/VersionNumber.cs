namespace Grunt.PublicApi.Contracts.Versions;

public sealed record VersionNumber(int Year, int Release, string Type, int Revision);
