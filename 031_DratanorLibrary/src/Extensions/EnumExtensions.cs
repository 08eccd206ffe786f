/*
 * Reflection helpers for enum members that read the Description and Obsolete attributes from the
 * member's field, plus a bitwise test for flags over any underlying integer type.
 */
using System;
using System.ComponentModel;
using System.Reflection;
namespace Dratanor.Library.Extensions;

public static class EnumExtensions
{
    public static string GetDescription(this Enum value)
    {
        Type type = value.GetType();
        var  name = Enum.GetName(type, value);

        // A value that matches no single named member, such as combined flags, gives null here,
        // and GetName then falls back to ToString.
        if (name is null) return null;


        FieldInfo field = type.GetField(name);
        if (field is not null)
        {
            if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attr) return attr.Description;
        }

        return name;
    }

    public static string GetName(this Enum value) => value.GetDescription() ?? value.ToString();

    public static bool GetObsolete(this Enum value)
    {
        Type type = value.GetType();
        var name  = Enum.GetName(type, value);
        if (name is not null)
        {
            FieldInfo field = type.GetField(name);
            if (field is not null)
            {
                if (Attribute.GetCustomAttribute(field, typeof(ObsoleteAttribute)) is ObsoleteAttribute) return true;
            }
        }

        return false;
    }

    public static bool HasAllFlags<T>(this T value, T flags) where T : Enum
    {
        ulong numValue = ToUInt64Bits(value);
        ulong numFlags = ToUInt64Bits(flags);

        // Every bit set in flags must also be set in value, so flags of 0 always give true.
        return (numValue & numFlags) == numFlags;
    }

    /// <summary>
    /// Signed underlying types are sign-extended into ulong, so values and flags compare as one bit
    /// pattern.
    /// </summary>
    private static ulong ToUInt64Bits(Enum value) =>
        Type.GetTypeCode(Enum.GetUnderlyingType(value.GetType())) == TypeCode.UInt64
            ? Convert.ToUInt64(value)
            : unchecked((ulong)Convert.ToInt64(value));
}
