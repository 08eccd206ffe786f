using System.ComponentModel;

namespace Dratanor.Elements;

/// <summary>
/// Tags layout related elements like PageInfo or RowPageStart
/// </summary>
[TypeConverter(typeof(LayoutTagTypeConverter))]
public abstract class LayoutTag
{
    /// <summary>
    /// Only subclasses can create tags; the type converter handles their conversion.
    /// </summary>
    protected LayoutTag()
    {
    }
}
