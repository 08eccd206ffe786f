/*
 * Wraps a core color group for the WPF color selector. It keeps the given name and exposes the
 * source's colors through a proxy collection that turns each core color pack into a UI adapter.
 */
using Dratanor.Library.Serializable.Collections;
using Dratanor.UI.WpfControls;
using System;
using System.Collections.Immutable;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Adapters
{
    internal class ColorGroupAdapter : IColorGroup
    {
        private readonly ProxyCollection<Core.Theming.IColorPack, IColorPack> _collection;

		public ColorGroupAdapter(string name, Oak.Core.Theming.IColorGroup source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			Name = name ?? throw new ArgumentNullException(nameof(name));
			_collection = new ProxyCollection<Core.Theming.IColorPack, IColorPack>(source.Colors, s => CreateAdapter(s));
		}

        public IReadOnlyObservableCollection<IColorPack> Colors => _collection;
        public string Name { get; }

        private IColorPack CreateAdapter(Core.Theming.IColorPack source)
        {
			// Packs with static variations get the variations adapter so their variation colors
			// come through; all others carry only a base color.
			if (source is Core.Theming.IStaticVariationsColorPack vp)
			{
				return new VariationColorPackAdapter(vp);
			}

			return new ColorPackAdapter(source);
		}
    }
}
