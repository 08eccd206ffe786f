/*
 * Adds editing to the color group adapter. The name and colors still come from the base class,
 * while adding and moving colors is passed straight to the updateable theme given at construction.
 * The constructor rejects a null theme.
 */
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core.Theming;
using Dratanor.UI.WpfControls;
using System;
using System.Collections.Immutable;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Adapters
{
    internal sealed class UpdateableColorGroupAdapter : ColorGroupAdapter, IUpdateableColorGroup
    {
        private readonly ProxyCollection<Core.Theming.IColorPack, Dratanor.UI.WpfControls.IColorPack> _collection;
        private readonly IUpdateableColorTheme _theme;

        public UpdateableColorGroupAdapter(string name, Oak.Core.Theming.IColorGroup source, IUpdateableColorTheme theme) : base(name, source)
        {
            _theme = theme ?? throw new ArgumentNullException(nameof(theme));
        }

        public void Add(Color color)
        {
            _theme.Add(color);
        }

        public bool TryMove(Color color)
        {
            return _theme.TryMove(color);
        }
    }
}
