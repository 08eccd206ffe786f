namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects text in parenthesis.
/// </summary>
public sealed class TextInParenthesisTarget : RuleTarget
{
}
