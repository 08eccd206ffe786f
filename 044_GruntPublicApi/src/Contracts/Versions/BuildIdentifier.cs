namespace Grunt.PublicApi.Contracts.Versions;

public sealed record BuildIdentifier(int Identifier);
