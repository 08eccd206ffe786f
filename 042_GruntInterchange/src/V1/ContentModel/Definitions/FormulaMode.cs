namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// How formulas are laid out beside the values.
/// </summary>
public enum FormulaMode
{
    Dense,
}
