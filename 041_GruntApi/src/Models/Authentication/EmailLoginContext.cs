namespace Grunt.Api.Models.Authentication;

/// <summary>
/// The product an e-mail login is for.
/// </summary>
public enum EmailLoginContext
{
    Tools,
}
