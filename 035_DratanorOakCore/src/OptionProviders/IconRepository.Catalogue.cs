using System.Collections.Immutable;
using Dratanor.Elements.VectorPath;

namespace Dratanor.Oak.Core.OptionProviders;

/// <summary>
/// The catalogue half of the repository: lookup by key and the icons themselves.
/// </summary>
/// <remarks>
/// The product's own icon set did not come with the source. The catalogue holds the icons whose
/// indices the program names itself (the suggested icons for success, negative, status and the
/// fallback), drawn as plain shapes on the 24 by 24 box.
/// </remarks>
public sealed partial class IconRepository
{
	private IconRepository(ImmutableDictionary<IconKey, IconDefinition> icons) => _icons = icons;

	public IEnumerable<IconDefinition> Icons => _icons.Values;

	/// <summary>
	/// Throws KeyNotFoundException for an unknown key; call ValidateReference first when the key
	/// comes from stored data.
	/// </summary>
	public IconDefinition ResolveReference(IconKey key) => _icons[key];

	public bool ValidateReference(IconKey key) => _icons.ContainsKey(key);

	/// <summary>
	/// The catalogue index of <paramref name="key"/>; false when the catalogue has no such icon.
	/// </summary>
	public bool TryGetIndex(IconKey key, out int index)
	{
		index = key.Index;
		return _icons.ContainsKey(key);
	}

	private static IconDefinition Definition(int index, string name, string pathData) =>
		new(IconKey.FromIndex(index), name, PathData.Create(pathData));

	private static IEnumerable<IconDefinition> CreateAllIcons()
	{
		yield return Definition(5, "Check mark", "M9 16.2 4.8 12l-1.4 1.4L9 19 21 7l-1.4-1.4z");
		yield return Definition(7, "Cross", "M19 6.4 17.6 5 12 10.6 6.4 5 5 6.4 10.6 12 5 17.6 6.4 19 12 13.4 17.6 19 19 17.6 13.4 12z");
		yield return Definition(55, "Square", "M4 4h16v16H4z");
		yield return Definition(145, "Circle", "M12 2a10 10 0 1 0 0 20a10 10 0 1 0 0-20z");
	}
}
