namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies number format formatting.
/// </summary>
public sealed class NumberFormatRule : Rule
{
    public string? ThousandSeparator { get; set; }

    public string? DecimalSymbol { get; set; }

    public int? DecimalCount { get; set; }

    public int? Magnitude { get; set; }

    public string? Prefix { get; set; }

    public string? Postfix { get; set; }

    public string? NegativeDisplay { get; set; }

    public string? ZeroDisplay { get; set; }
}
