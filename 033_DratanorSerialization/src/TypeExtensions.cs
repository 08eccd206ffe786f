namespace Dratanor.Serialization;

internal static class TypeExtensions
{
    /// <summary>
    /// Whether <paramref name="type"/> is, derives from or implements a closed form of the open
    /// generic <paramref name="openGeneric"/> (for example <c>ISerializer&lt;&gt;</c>).
    /// </summary>
    internal static bool IsAssignableFromOpenGeneric(this Type openGeneric, Type type)
    {
        for (var current = type; current is not null; current = current.BaseType)
        {
            if (current.IsGenericType && current.GetGenericTypeDefinition() == openGeneric)
            {
                return true;
            }
        }

        return type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == openGeneric);
    }
}
