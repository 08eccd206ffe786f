using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Icons;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// The developer tab's icon gallery: every abstract icon by name with its icon, the geometry
    /// library's vector path where it has one, else the icon library's image (AbstractIconsView).
    /// </summary>
    public sealed class AbstractIconsVM : IViewable
    {
        public AbstractIconsVM(IIconGeometryLibrary geometryLibrary, IIconLibrary iconLibrary)
        {
            Icons = Enum.GetValues<AbstractIcons>()
                .Select(icon => geometryLibrary.TryGetGeometry(icon, out var geometry)
                    ? new Icon(icon.ToString(), geometry, null)
                    : new Icon(icon.ToString(), null, iconLibrary.GetPngFilePath(icon)))
                .ToList();
        }

        public IReadOnlyList<Icon> Icons { get; }

        public sealed record Icon(string Name, Geometry Geometry, string ImagePath);
    }
}
