/*
 * Produces a sequence of color picker schemes from an IColorCollection input.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.UI.Controls
{
    public interface IColorPickerColorGenerator
    {
        IEnumerable<IColorPickerScheme> Generate(IColorCollection input);
    }
}
