/*
 * A color picker scheme that holds a sequence of swatches.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.UI.Controls
{
    public interface IVariationColorScheme : IColorPickerScheme
    {
        IEnumerable<IColorPickerSwatch> Swatches { get; }
    }
}
