namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: axis number format.
/// </summary>
public sealed class AxisNumberFormat
{
    public string? ThousandSeparator { get; set; }

    public string? DecimalSymbol { get; set; }

    public int? DecimalCount { get; set; }

    public int? Magnitude { get; set; }

    public string? Prefix { get; set; }

    public string? Suffix { get; set; }

    public string? NegativeDisplay { get; set; }

    public string? ZeroDisplay { get; set; }
}
