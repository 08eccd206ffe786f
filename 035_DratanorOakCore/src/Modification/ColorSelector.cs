/*
 * Turns chart color keys into color sources. A single-color key gives a fixed source. A scheme key
 * gives a source over the scheme found in the resource collection. An automatic key gives a fixed
 * red source. ValidateReference lets callers check a key first; only a scheme key whose resource
 * is missing fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Modification
{
	public sealed class ColorSelector : IColorSelector
	{
		private readonly ResourceCollection _resourceCollection;

		public ColorSelector(ResourceCollection resourceCollection)
		{
			_resourceCollection=resourceCollection ?? throw new ArgumentNullException(nameof(resourceCollection));
		}

		private bool TryGetSchemeByKey(ResourceItemKey key, out IColorScheme colorScheme)
		{
			// An absent item becomes false with a null scheme instead of an exception.
			var result=_resourceCollection.FindItem<IColorScheme>(key);

			if (result.HasValue)
			{
				colorScheme=result.Value;
				return true;
			}

			colorScheme=null;
			return false;
		}

		public IColorSource ResolveReference(IChartColorKey key)
		{
			switch (key)
			{
				case SingleColorKey scKey:
					return new SingleColorSource(scKey.Color);
				case ColorSchemeKey csKey:
				{
					if (!TryGetSchemeByKey(csKey.Key, out var colorScheme))
						throw new KeyNotFoundException();
					return new ColorSchemeSource(colorScheme);
				}
				case AutomaticColorKey automaticColorKey:
					return new SingleColorSource(Colors.Red); // L010N: Hardcoded RED for Automatic
				default:
					// Any other key type throws. A new IChartColorKey type needs its own case
					// here.
					throw new NotImplementedException($"{key.GetType().Name} is not implemented.");
			}
		}

		public bool ValidateReference(IChartColorKey key)
		{
			switch (key)
			{
				case ColorSchemeKey csKey:
				{
					return TryGetSchemeByKey(csKey.Key, out var colorScheme);
				}
				// Every key type other than a scheme key returns true without any lookup.
				default:
					return true;
			}
		}
	}
}
