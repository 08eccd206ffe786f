namespace Grunt.Api.Models.Ai;

/// <summary>
/// The suggestions as the server wrote them.
/// </summary>
public sealed record SlideSuggestionsResponse(string Result);
