using Grunt.PublicApi.Contracts.Versions;

namespace Grunt.PublicApi.Contracts.Logs;

/// <summary>
/// One log entry of the add-in; Count tells how many times the same entry was written.
/// </summary>
public sealed record LogRequest(
    string Body,
    string StackTrace,
    ReleaseVersion Version,
    string Architecture,
    string Summary,
    string LogType,
    string ClientId,
    string SessionId,
    int Count);
