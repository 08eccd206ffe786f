using System.Globalization;
using System.Text.Json.Serialization;
using Grunt.Interchange.V1.ContentModel.Serialization;

namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The value of one cell: nothing, a boolean, a whole number, a decimal number or text. It is
/// written to JSON as the plain JSON value (null, true/false, a number or a string).
/// </summary>
[JsonConverter(typeof(CellValueJsonConverter))]
public readonly struct CellValue : IEquatable<CellValue>
{
    private readonly double _number;
    private readonly long _integer;
    private readonly string? _text;

    private CellValue(CellKind kind, double number = 0, long integer = 0, string? text = null)
    {
        Kind = kind;
        _number = number;
        _integer = integer;
        _text = text;
    }

    public CellKind Kind { get; }

    public static CellValue Null() => default;

    public static CellValue FromBool(bool value) => new(CellKind.Boolean, integer: value ? 1 : 0);

    public static CellValue FromInt64(long value) => new(CellKind.Int64, integer: value);

    public static CellValue FromDouble(double value) => new(CellKind.Double, number: value);

    public static CellValue FromString(string value) => new(CellKind.String, text: value ?? throw new ArgumentNullException(nameof(value)));

    public bool GetBoolean() => Kind == CellKind.Boolean ? _integer != 0 : throw WrongKind(CellKind.Boolean);

    /// <summary>
    /// A whole number; a decimal number is not narrowed.
    /// </summary>
    public long GetInt64() => Kind == CellKind.Int64 ? _integer : throw WrongKind(CellKind.Int64);

    /// <summary>
    /// A decimal number; a whole number widens to double.
    /// </summary>
    public double GetDouble() => Kind switch
    {
        CellKind.Double => _number,
        CellKind.Int64 => _integer,
        _ => throw WrongKind(CellKind.Double)
    };

    public string GetString() => Kind == CellKind.String ? _text! : throw WrongKind(CellKind.String);

    private InvalidOperationException WrongKind(CellKind requested) =>
        new($"The cell holds a {Kind} value, not a {requested} value.");

    public bool Equals(CellValue other) =>
        Kind == other.Kind && _integer == other._integer && _number.Equals(other._number) && _text == other._text;

    public override bool Equals(object? obj) => obj is CellValue other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(Kind, _integer, _number, _text);

    public override string ToString() => Kind switch
    {
        CellKind.Boolean => GetBoolean() ? "true" : "false",
        CellKind.Int64 => _integer.ToString(CultureInfo.InvariantCulture),
        CellKind.Double => _number.ToString("R", CultureInfo.InvariantCulture),
        CellKind.String => _text!,
        _ => string.Empty
    };
}
