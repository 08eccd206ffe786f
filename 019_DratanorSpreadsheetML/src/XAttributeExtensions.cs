/*
 * Extension methods that turn an XAttribute's text into typed values, giving null when Value is
 * null and letting any parse error propagate as an exception. Calling one on a null attribute
 * reference throws NullReferenceException, since each body reads attribute.Value directly.
 */
using System;
using System.Drawing;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public static class XAttributeExtensions
{
    /// <summary>
    /// int.Parse uses the current culture and throws OverflowException for text outside int range,
    /// such as "3000000000".
    /// </summary>
    public static int? ValueAsInt32(this XAttribute attribute) =>
        attribute.Value == null ? null : int.Parse(attribute.Value);

    public static long? ValueAsInt64(this XAttribute attribute) =>
        attribute.Value == null ? null : long.Parse(attribute.Value);

    /// <summary>
    /// Unsigned parses reject negative text: "-1" throws OverflowException.
    /// </summary>
    public static uint? ValueAsUInt32(this XAttribute attribute) =>
        attribute.Value == null ? null : uint.Parse(attribute.Value);

    public static ulong? ValueAsUInt64(this XAttribute attribute) =>
        attribute.Value == null ? null : ulong.Parse(attribute.Value);

    public static double? ValueAsDouble(this XAttribute attribute)
        => attribute.Value == null ? null : DoubleParser.Parse(attribute.Value);

    public static Color? ValueAsColor(this XAttribute attribute) =>
        attribute.Value == null ? null : ColorConverter.Parse(attribute.Value);

    /// <summary>
    /// bool.Parse takes only "True" or "False", in any case, so the "0" and "1" used by Boolean
    /// data are mapped before it is called.
    /// </summary>
    public static bool? ValueAsBool(this XAttribute attribute) =>
        attribute.Value == null ? null : attribute.Value == "1" || (attribute.Value != "0" && bool.Parse(attribute.Value));

    /// <summary>
    /// Enum.Parse matches names case-sensitively and also accepts numeric text, so "center" throws
    /// ArgumentException while "99" yields an undefined value without error.
    /// </summary>
    public static TEnum? ValueAsEnum<TEnum>(this XAttribute attribute) where TEnum : struct, Enum =>
        attribute.Value == null ? null : Enum.Parse<TEnum>(attribute.Value);
}
