/*
 * Exposes a core color pack to the WPF controls as a UI color pack, reading the base color from
 * the source on each access.
 */
using Dratanor.UI.WpfControls;
using System;
using System.Collections.Immutable;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Adapters
{
    internal sealed class ColorPackAdapter : IColorPack
    {
        private readonly Core.Theming.IColorPack _source;

        public ColorPackAdapter(Core.Theming.IColorPack source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
        }

        public Color BaseColor => _source.BaseColor;
    }
}
