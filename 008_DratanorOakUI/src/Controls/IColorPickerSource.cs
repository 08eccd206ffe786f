/*
 * Supplies the picker's color collections and accepts recently used colors through PushRecent; it
 * also extends IColorPointerConverter.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.UI.Controls
{
    public interface IColorPickerSource : IColorPointerConverter
    {
        IEnumerable<IColorPickerColorCollection> Collections { get; }

        void PushRecent(Color color);
    }
}
