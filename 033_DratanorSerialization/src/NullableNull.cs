namespace Dratanor.Serialization;

/// <summary>
/// A special singleton class used let other serializers know to instead use the <see cref="NullableSerializer{T}"/> instance instead.
/// The primary target is the <see cref="Runtime.Type"/> serializer.
/// </summary>
internal sealed class NullableNull
{
    /// <summary>
    /// Private so that Instance is the only value and checks can compare by reference.
    /// </summary>
    private NullableNull()
    {
    }

    internal static readonly NullableNull Instance = new NullableNull();
}
