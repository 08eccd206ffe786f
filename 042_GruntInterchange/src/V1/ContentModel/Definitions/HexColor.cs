using System.Text.Json.Serialization;
using Grunt.Interchange.V1.ContentModel.Serialization;

namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A colour written as #RRGGBB or #AARRGGBB. It is written to JSON as that string.
/// </summary>
[JsonConverter(typeof(HexColorJsonConverter))]
public readonly record struct HexColor(string Value)
{
    public ReadOnlySpan<char> AsSpan() => Value.AsSpan();

    public override string ToString() => Value;
}
