using System;
using System.IO;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Icons
{
    /// <summary>
    /// The icon files shipped in the "Content/Icons" folder under the application base directory,
    /// each named after its icon; null where an icon has no such file.
    /// </summary>
    public sealed class GruntIconLibrary : IIconLibrary
    {
        private readonly string _directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Icons");

        public string GetPngFilePath(AbstractIcons icon) => Find(icon, ".png");

        public string GetSvgFilePath(AbstractIcons icon) => Find(icon, ".svg");

        private string Find(AbstractIcons icon, string extension)
        {
            var filePath = Path.Combine(_directory, icon + extension);
            return File.Exists(filePath) ? filePath : null;
        }
    }
}
