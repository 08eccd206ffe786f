using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// The colours a colour picker offers, taken from a swatch source: the page's theme colours
    /// with their variations, the standard colours, the recent and the custom colours.
    /// </summary>
    public sealed class ColorPickerSource : IColorPickerSource
    {
        private readonly IColorSwatchSource _source;
        private readonly IColorPointerConverter _converter;

        private ColorPickerSource(IColorSwatchSource source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _converter = source.ToConverter();

            Collections = new IColorPickerColorCollection[]
            {
                new ColorCollection("Theme Colors", ThemeSchemes(source.PageColors)),
                new ColorCollection("Standard Colors", SingleSchemes(Enumerable.Range(0, source.StandardColors.Count).Select(i => source.StandardColors[i]))),
                new ColorCollection("Recent Colors", SingleSchemes(Enumerable.Range(0, source.RecentColors.Count).Select(i => source.RecentColors[i]))),
                new ColorCollection("Custom Colors", SingleSchemes(Enumerable.Range(0, source.CustomColors.Count).Select(i => source.CustomColors[i])))
            };
        }

        public IEnumerable<IColorPickerColorCollection> Collections { get; }

        public static ColorPickerSource FromStructuredSource(IColorSwatchSource source) => new ColorPickerSource(source);

        public Color Convert(IColorPointer pointer) => _converter.Convert(pointer);

        public IColorPointer Convert(Color color) => _converter.Convert(color);

        public void PushRecent(Color color) => _source.RecentColors.Push(color);

        /// <summary>
        /// One column a theme colour: the base colour over its lighter and darker variations.
        /// </summary>
        private static IEnumerable<IColorPickerScheme> ThemeSchemes(IThemeColorCollection themeColors)
        {
            return Enum.GetValues<ThemeBaseIndex>()
                .Select(baseIndex => new VariationColorScheme(Enum.GetValues<ThemeVariationIndex>()
                    .Select(variationIndex => new ColorPickerSwatch(
                        themeColors[baseIndex, variationIndex].Color,
                        new PageColorPointer(baseIndex, variationIndex)))
                    .ToList()));
        }

        private static IEnumerable<IColorPickerScheme> SingleSchemes(IEnumerable<Color> colors)
        {
            return colors.Select(color => new SingleColorScheme(new ColorPickerSwatch(color, ColorPointer.FromColor(color))));
        }

        private sealed class ColorCollection : IColorPickerColorCollection
        {
            public ColorCollection(string name, IEnumerable<IColorPickerScheme> schemes)
            {
                Name = name;
                Schemes = new ImmutableObservableCollection<IColorPickerScheme>();
                Schemes.AddRange(schemes);
            }

            public string Name { get; }

            public ImmutableObservableCollection<IColorPickerScheme> Schemes { get; }
        }

        /// <summary>
        /// A colour the picker shows, with the pointer that a pick of it sets.
        /// </summary>
        public sealed class ColorPickerSwatch : IColorPickerSwatch
        {
            public ColorPickerSwatch(Color color, IColorPointer pointer)
            {
                Color = color;
                Pointer = pointer;
            }

            public Color Color { get; }

            public IColorPointer Pointer { get; }
        }

        private sealed class SingleColorScheme : ISingleColorScheme
        {
            public SingleColorScheme(IColorPickerSwatch swatch) => Swatch = swatch;

            public IColorPickerSwatch Swatch { get; }
        }

        private sealed class VariationColorScheme : IVariationColorScheme
        {
            public VariationColorScheme(IEnumerable<IColorPickerSwatch> swatches) => Swatches = swatches;

            public IEnumerable<IColorPickerSwatch> Swatches { get; }
        }
    }
}
