/*
 * Exposes a core color pack that has static variations to the WPF controls, passing through its
 * base color and its immutable array of variation colors from the source.
 */
using Dratanor.UI.WpfControls;
using System;
using System.Collections.Immutable;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Adapters
{
    internal sealed class VariationColorPackAdapter : IStaticVariationsColorPack
    {
        private readonly Core.Theming.IStaticVariationsColorPack _source;

        public VariationColorPackAdapter(Core.Theming.IStaticVariationsColorPack source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
        }

        public Color BaseColor => _source.BaseColor;

        public ImmutableArray<Color> Variations => _source.Variations;
    }
}
