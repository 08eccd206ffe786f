namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of NegativeDisplayMode as the interchange format names them.
/// </summary>
public enum NegativeDisplayMode
{
    MinusSign,
    Parentheses,
    Absolute,
    Hyphen = MinusSign,
    SignedMinus = MinusSign,
    SignedParentheses = Parentheses,
    AbsoluteValue = Absolute,
}
