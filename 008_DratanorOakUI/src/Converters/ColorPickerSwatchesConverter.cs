using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.Converters
{
    /// <summary>
    /// Lays out a colour picker source's swatches as one list, collection after collection, a
    /// variation scheme's swatches in their order, so one list shows them all and selects the one a
    /// colour pointer names. One-way only.
    /// </summary>
    public class ColorPickerSwatchesConverter : IValueConverter
    {
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return (value as IColorPickerSource)?.Collections
                .SelectMany(collection => collection.Schemes)
                .SelectMany<IColorPickerScheme, IColorPickerSwatch>(scheme => scheme switch
                {
                    ISingleColorScheme single => new[] { single.Swatch },
                    IVariationColorScheme variation => variation.Swatches,
                    _ => Enumerable.Empty<IColorPickerSwatch>(),
                })
                .ToList();
        }
    }
}
