using System;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Data.Excel;

/// <summary>
/// Represents a string in an Excel worksheet.
/// </summary>
/// <param name="String">Gets the <see cref="T:System.String"/> value of the object.</param>
public sealed record ExcelString(string String) : IExcelPrimitive
{
    public object Value => String;
    /// <summary>
    /// Never assigned, so it is always null; record equality therefore rests on String alone.
    /// </summary>
    public string NumberFormat { get; }
    /// <summary>
    /// Gets an empty <see cref="ExcelString"/> instance.
    /// </summary>
    public static ExcelString Empty { get; } = new(string.Empty);
}

/// <summary>
/// Represents a boolean in an Excel worksheet.
/// </summary>
/// <param name="Bool">Gets the <see cref="T:System.Boolean"/> value of the object.</param>
public sealed record ExcelBoolean(bool Bool) : IExcelPrimitive
{
    /// <summary>
    /// Never assigned, so it is always null; record equality therefore rests on Bool alone.
    /// </summary>
    public string NumberFormat { get; }
    /// <summary>
    /// Each read boxes Bool into a new object, so compare Value with Equals, not ==.
    /// </summary>
    public object Value => Bool;
}

/// <summary>
/// Represents a number in an Excel worksheet.
/// </summary>
/// <param name="Number">Gets the <see cref="T:System.Double"/> value of the object.</param>
/// <param name="NumberFormat">Gets the number format expressed by a format code.</param>
/// <seealso cref="ExcelNumber(double,string)"/>
public sealed record ExcelNumber(double Number, string NumberFormat) : IExcelPrimitive
{
    /// <summary>
    /// Boxes Number on each read; likewise compare with Equals.
    /// </summary>
    public object Value => Number;
}

/// <summary>
/// Represents a date in an Excel worksheet.
/// </summary>
/// <param name="DateTime">Gets the <see cref="T:System.DateTime"/> value of the object.</param>
/// <param name="NumberFormat">Gets the number format expressed by a format code.</param>
/// <seealso cref="ExcelDate(System.DateTime,string)"/>
public sealed record ExcelDate(DateTime DateTime, string NumberFormat) : IExcelPrimitive
{
    /// <summary>
    /// Boxes DateTime on each read; likewise compare with Equals.
    /// </summary>
    public object Value => DateTime;
}
