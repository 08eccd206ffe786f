using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.Core.Resources;

/// <summary>
/// Lists the font families installed on the system.
/// </summary>
public interface IFontLoader
{
    IEnumerable<ImmutableFontFamily> LoadFonts();
}
