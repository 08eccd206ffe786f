/*
 * Loads font families for the native window identified by a handle.
 */
using System.Collections.Generic;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public interface IWindowFontLoader
    {
        IEnumerable<ImmutableFontFamily> LoadFonts(nint windowHandle);
    }
}
