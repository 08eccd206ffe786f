using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Icons
{
    /// <summary>
    /// The icons' vector paths, kept as geometry resources of the WPF application under the icon's
    /// name (as its brushes are kept under theirs).
    /// </summary>
    public sealed class IconGeometryLibrary : IIconGeometryLibrary
    {
        public Geometry GetGeometry(AbstractIcons icon)
        {
            return TryGetGeometry(icon, out var geometry)
                ? geometry
                : throw new KeyNotFoundException($"No geometry for the icon {icon}");
        }

        public bool TryGetGeometry(AbstractIcons icon, out Geometry geometry)
        {
            geometry = Application.Current?.TryFindResource(icon.ToString()) as Geometry;
            return geometry != null;
        }
    }
}
